using UnityEngine;
using System.Collections.Generic;
using SmartFPController;

public class WatcherController : MonoBehaviour {

	public bool canCatchWhenDragging = true;
	public static WatcherController _instance;
	[HideInInspector]public bool stolen;
	[HideInInspector]public bool gameOver;
	public List<HeadWatcher> watchers = new List<HeadWatcher>();
	Dictionary<int, int> groupsWarnings = new Dictionary<int, int>();
	bool caught;
	bool watchingItemTooLong;
	bool caughtOnDragging;
	bool locker;
	int warnings;
	[HeaderAttribute("Permitted")]
	public float watchingItemTime = 2f;
	public float draggingTime = 2f;
	float dragTimer;
	public int neededItem1 = 12;
	public int neededItem2 = 13;
	AudioSource audioSource;
	public AudioSource jumpscareSource;
	public AudioClip softAudio, hardAudio, jumpscare;

	bool movingCameraToWatcher;
	float timeStartedLerping;
	float timeTakenDuringLerp = 15f;
	float closeDistance;
	float distance;
	HeadWatcher closerWatcher;
	Vector3 target;
	Transform cameraTransform;
	Transform playerTransform;
	void Start()
	{
		_instance = this;
		playerTransform = FirstPersonController.instance.transform;
		audioSource = GetComponent<AudioSource> ();
		cameraTransform = Camera.main.transform;
	}

	public void CatchPlayer()
	{
		if(!gameOver)
		{
			closerWatcher = CheckCloserWatcher ();
			if (ItemsController._instance.viewItemMode)
				ItemsController._instance.PutDownItem ();

			if (closerWatcher != null)
			{
				foreach (NPCTalking curNpc in closerWatcher.npcs)
				{
					curNpc.StopTalking ();	
				}
				if(closerWatcher.animator != null)
					closerWatcher.animator.SetTrigger("Stop");
				if (stolen == true) 
				{
					// Theft presets the group to 2, and Warnings then returns 2, so a thief goes
					// straight to game over.
					AddWarning (closerWatcher.groupId, 2);
				}
				// The first catch of a group returns 1 as a soft warning. Every later catch
				// returns 2.
				warnings = Warnings (closerWatcher.groupId);
				Invoke ("DisableCursor", 0.2f);
				// Without CultistsTextsController, a catch only stops talk and disables the cursor
				// after 0.2 seconds.
				if (CultistsTextsController._instance != null)
				{
					if (warnings == 1)
					{
						audioSource.PlayOneShot (softAudio, 1f);
						closerWatcher.RotateHeadToTarget (true, false);
						TipBoxController._instance.SetSubtitles (CultistsTextsController._instance.GetSoftWarning(closerWatcher.id), 3.8f);
						closerWatcher.PlayAudio (true);
						caught = false;

						PlotController._instance.StartVignetting (closerWatcher.transform, 4f, true, false);
					} 
					else
					{
						CameraControll._instance.EnabledFPC(false);
						audioSource.PlayOneShot (hardAudio, 1f);
						if (jumpscare != null && jumpscareSource != null)
						{
							jumpscareSource.PlayOneShot(jumpscare);
						}

						// Set before SetGameOver so that nested or later CatchPlayer and
						// AddWatcher calls do nothing.
						gameOver = true;
						SetGameOver(closerWatcher);
						if (closerWatcher.transform.root.GetComponent<WalkingCultist> ())
							closerWatcher.transform.root.GetComponent<WalkingCultist> ().StopAnimations ();
						PlotController._instance.StartVignetting(closerWatcher.transform, -1f, true, false);
					}
				}
			}
		}

	}


	void SetGameOver(HeadWatcher closerWatcher)
	{
		CameraControll._instance.EnabledFPC(false);
		CameraControll._instance.EnabledCameraLooking(false);
		TipBoxController._instance.SetSubtitles (CultistsTextsController._instance.GetHardWarning(closerWatcher.id), 3.8f);
		closerWatcher.RotateHeadToTarget (false, closerWatcher.transform.root.GetComponent<WalkingCultist>());
		closerWatcher.PlayAudio (false);
		Invoke ("MoveCamera", 0.3f);

		PlayerController._instnace.Caught();
	}

	void MoveCamera()
	{
		closerWatcher.ReturnPoint ();
		timeStartedLerping = Time.time;
		movingCameraToWatcher = true;
	}
	public void AddWatcher(HeadWatcher watcher)
	{
		if (!gameOver) 
		{
			if (!watchers.Contains (watcher))
				watchers.Add (watcher);
			if (watcher.neededItemId != -1) 
			{
				// A watcher with a needed item catches the player on sight unless items 12 and 13
				// are both collected.
				if (!ItemsDB._instance.CheckCollectedItem (neededItem1) || !ItemsDB._instance.CheckCollectedItem (neededItem2)) 
				{
					stolen = true;
					CatchPlayer ();
				}
			}
		}
	}

	public void RemoveWatcher(HeadWatcher watcher)
	{
		if (watchers.Contains(watcher))
			watchers.Remove(watcher);
	}

	HeadWatcher CheckCloserWatcher()
	{

		// Returns null when no watcher sees the player, and CatchPlayer then only closes item
		// view.
		if (watchers.Count > 0)
		{

			HeadWatcher closerWatcher = watchers [0];
			float minDist = Vector3.Distance (playerTransform.position, closerWatcher.transform.position);
			for (int i = 1; i < watchers.Count; i++)
			{
				float dist =  Vector3.Distance(playerTransform.position, watchers[i].transform.position);
				if (dist < minDist)
				{
					closerWatcher = watchers [i];
					minDist = dist;
				}
			}
			return closerWatcher;
		}
		return null;
	}


	public void CanCatchWhenPickUpItem()
	{
		if (canCatchWhenDragging && watchers.Count > 0) 
		{
			if (IsInvoking ("CheckIfThief"))
				CancelInvoke ("CheckIfThief");
			// Restarting the timer means only the latest pickup counts. A catch happens if the
			// item is still viewed watchingItemTime seconds later.
			Invoke ("CheckIfThief", watchingItemTime);
		}
	}

	public void CatchOnTrigger()
	{
		if (IsInvoking ("CatchPlayer"))
			CancelInvoke ("CatchPlayer");

		CatchPlayer ();
	}

	public void DropDoorOrDrawer()//вызывается при отпускании предмета двери или комода
	{
		if (canCatchWhenDragging) 
		{
			// caughtOnDragging absorbs the drop that follows a drag catch, so the player is not
			// caught twice.
			if (!caughtOnDragging) 
			{
				if (IsInvoking ("CatchPlayer"))
					CancelInvoke ("CatchPlayer");
				CursorController._instance.EnabledCursor (false);
				CatchPlayer ();

			} 
			else 
			{
				caughtOnDragging = false;
			}
		}
	}

	public void CanCatchWhenPutDownItem()
	{
		if (canCatchWhenDragging) 
		{
			if (IsInvoking ("CatchPlayer"))
				CancelInvoke ("CatchPlayer");

			// The catch already made by CheckIfThief is consumed here and not repeated.
			if (!watchingItemTooLong) 
			{
				CatchPlayer ();
			} else 
			{
				watchingItemTooLong = false;
			}
		}
	}

	void CheckIfThief()
	{
		if (canCatchWhenDragging && ItemsController._instance.viewItemMode) 
		{
			watchingItemTooLong = true;
			CatchPlayer ();
		}
	}



	public void CatchWhenTakedItem()//ловля на том, что игрок воровал предмет
	{
		if (canCatchWhenDragging) 
		{
			if (IsInvoking ("CatchPlayer"))
				CancelInvoke ("CatchPlayer");

			if (watchers.Count > 0)
				stolen = true;

			CatchPlayer ();
		}
	}

	void Update()
	{
		if (!locker && canCatchWhenDragging)
		{
			CheckDragging ();
		}	
		if(movingCameraToWatcher)
		{
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
			target = closerWatcher.point.position;
			// The factor reaches 1 after 10 seconds (15 / 1.5). Movement ends within 1 unit of the
			// watcher itself, not its point.
			cameraTransform.position = Vector3.Lerp (cameraTransform.position, target, percentageComplete * 1.5f);

			distance = Vector3.Distance (cameraTransform.transform.position, closerWatcher.transform.position);

			if (distance < 1f)
			{
				movingCameraToWatcher = false;
			}
		}
	}
	void Unlock()
	{
		locker = false;
		dragTimer = 0f;
	}
	void DisableCursor()
	{
		RayController._instance.enabled = false;
		CursorController._instance.EnabledCursor(false);
	}

	void CheckDragging()
	{
		if (RayController._instance.dragging)
		{
			if (watchers.Count > 0)
			{
				// The timer runs only while dragging with at least one watcher watching.
				dragTimer += Time.deltaTime;
				if (dragTimer >= draggingTime)
				{
					if(IsInvoking("CatchPlayer"))
						CancelInvoke ("CatchPlayer");
					caughtOnDragging = true;
					// Drag checks pause for 4 seconds, and Unlock resets the timer.
					Invoke ("Unlock", 4f);
					locker = true;
					CatchPlayer ();


					dragTimer = 0f;
					DragRigidbody._instance.DropObject();
					RayController._instance.enabled = false;
					CursorController._instance.EnabledCursor (false);

				}
			}
			else
			{
				dragTimer = 0f;
			}
		}
		else
		{
			// Each drag is timed on its own.
			dragTimer = 0f;
		}

	}

	void AddWarning(int groupId, int warningsCount)
	{
		if (groupsWarnings.ContainsKey (groupId)) {
			groupsWarnings [groupId] = warningsCount;
		} else {
			groupsWarnings.Add (groupId, warningsCount);
		}
	}
	public int Warnings(int groupId)
	{
		if (groupsWarnings.ContainsKey (groupId))
			groupsWarnings [groupId] = 2;
		else {
			groupsWarnings.Add (groupId, 1);
		}
		 
		return groupsWarnings [groupId];
	}
}
