using UnityEngine;
using System.Collections.Generic;

public class WalkingCultist : MonoBehaviour {

	public Transform target;
	Vector3 targetPos;
	public List<Transform> rountePoints = new List<Transform>();
	int currentRoutePointId = -1;
	public Vector2 idleTime = new Vector2 (3f, 10f);
	Animator animator;
	bool checking = true;
	bool isWalking;
	bool changingLayerWeight;
	bool playerStayingOnTrigger;
	string previouseState = string.Empty;
	float layerWeightTarget;
	float angle;
	float distance;
	int layerId;
	float speed = 1f;
	bool playerToClose;
	public bool walking = true;
	void Start()
	{
		animator = GetComponent<Animator>();
		if (walking) 
		{
			ChangeRoutePoint ();
			SetWalk ();
		}
	}
	void Update()
	{
		if(walking)
			RotateToRoutePoint ();
		ChangingLayerWeight();
		if (checking)
			TakeTheRoad ();
	}
	void TakeTheRoad()
	{
		Vector3 direction = target.position - this.transform.position;
		angle = Vector3.Angle(direction, this.transform.forward);
		distance = Vector3.Distance (target.position, this.transform.position);
		// Within 3.2 units and 50° of facing, the cultist stops and remembers its state.
		// playerToClose makes each transition fire only once.
		if (distance < 3.2f && angle < 50f) 
		{
			if (!playerToClose)
			{
				string state = AnimatorState ();
				if (state == "walk" || state == "walk stop")
				{
					SetIdle (false, "Idle");
				}
				previouseState = state;
				playerToClose = true;
			}
		} 
		else 
		{
			if (playerToClose) 
			{
				playerToClose = false;
				// Walking resumes only if the cultist was walking when the player came near.
				if (previouseState == "walk")
					SetWalk ();
			}
		}
	}
	string AnimatorState()
	{
		// These names must match the Base layer states; anything else yields an empty string.
		int walk = Animator.StringToHash("Base.Walk");
		int idle = Animator.StringToHash("Base.Idle");
		int walkStop = Animator.StringToHash("Base.WalkStop");
		int turn = Animator.StringToHash("Base.Turn");
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		if(stateInfo.nameHash == walk)
		{
			return "walk";
		}
		if(stateInfo.nameHash == idle)
		{
			return "idle";
		}
		if(stateInfo.nameHash == walkStop)
		{
			return "walk stop";
		}
		if(stateInfo.nameHash == turn)
		{
			return "turn";
		}
		return string.Empty;
	}
	void ChangingLayerWeight()
	{
		if (changingLayerWeight)
		{
			// At 0.8 per second, a full 0→1 change takes 1.25 seconds. The change counts as done
			// within 0.01 of the target.
			float curWeight = Mathf.MoveTowards (animator.GetLayerWeight(layerId), layerWeightTarget, Time.deltaTime * 0.8f);
			animator.SetLayerWeight(layerId, curWeight);
			if(layerWeightTarget == 1) 
			{
				if(curWeight >= layerWeightTarget - 0.01f) 
				{
					changingLayerWeight = false;
				}
			}
			else 
			{
				if(curWeight <= layerWeightTarget + 0.01f) 
				{
					changingLayerWeight = false;
				}
			}
		}
	}

	void SetWalk()
	{
		animator.SetTrigger("Walk");
		isWalking = true;
	}

	void ChangeRoutePoint()
	{
		if(checking)
		{
			// Route points cycle in order. Starting at -1, the first call picks point 0 and the
			// call after the last point returns to 0.
			if (currentRoutePointId < rountePoints.Count - 1)
				currentRoutePointId += 1;
			else
				currentRoutePointId = 0;

			targetPos = rountePoints [currentRoutePointId].position;
		}
	}

	void Turn()
	{
		animator.SetTrigger ("Turn");
	}

	void SetIdle(bool invoke, string idleTriggerName)
	{
		ResetAnimatorTriggers ();
		animator.SetTrigger("Idle");
		if (IsInvoking ("Turn"))
			CancelInvoke ("Turn");
		isWalking = false;
		if(invoke)
		{
			// The float Random.Range is inclusive, so the default (3, 10) waits 3 to 11 seconds.
			float rndTime = Random.Range (idleTime.x, idleTime.y + 1f);
			Invoke ("Turn", rndTime);
		}
	}
	void ResetAnimatorTriggers()
	{
		animator.ResetTrigger("Walk");
		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Turn");
	}

	void CancelInvokes()
	{
		if (IsInvoking ("Turn"))
			CancelInvoke ("Turn");
	}

	void RotateToRoutePoint()
	{
		if (isWalking)
		{
			Vector3 direction = targetPos - transform.position;
			Quaternion rot = Quaternion.LookRotation(direction);
			// Keeping only y and w leaves a rotation about the vertical axis, so the cultist never
			// pitches toward the point.
			rot.x = 0f;
			rot.z = 0f;
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * speed);

			float distance = Vector3.Distance(this.transform.position, targetPos);
			// Arriving within 1 unit switches to idle and schedules Turn after a random delay.
			if (distance < 1f)
				SetIdle (true, "StopWalk");
			
		}

	}

	public void StopAnimations()
	{
		// checking=false stops TakeTheRoad and freezes route changes. isWalking=true then makes
		// RotateToRoutePoint face the player's position.
		checking = false;
		CancelInvokes();
		ResetAnimatorTriggers();
		SetIdle(false, "Idle");
		targetPos = target.position;
		isWalking = true;
		Rotate();
	}

	void Rotate()
	{
		// angle comes from the last TakeTheRoad call. Below 35° no turn plays, and exactly 55°
		// picks the 45° turn.
		if (angle >= 35f && angle <= 55f)
		{
			TurnAngle (45f);
		}
		else if (angle >= 55f && angle < 100f)
		{
			TurnAngle (90f);
		}
		else if(angle >= 100f && angle < 150f)
		{
			TurnAngle (135f);
		}
		else if(angle >= 150f)
		{
			TurnAngle (180f);
		}
	}

	void TurnAngle(float turnAngle)
	{
		bool mirror = false;
		// This compares the two facing directions, not the direction to the target. A positive
		// sign means the mirrored clip.
		Vector3 cross = Vector3.Cross (this.transform.forward, target.forward);
		float dotProduct = Vector3.Dot(cross, this.transform.up);
		if (dotProduct > 0)
			mirror = true;
		
		layerWeightTarget = 1f;
		layerId = 1;
		changingLayerWeight = true;

		animator.SetBool ("mirror", mirror);
		if (turnAngle == 45f) 
		{
			animator.SetTrigger ("Turn45");
		}
		if (turnAngle == 90f) 
		{
			animator.SetTrigger ("Turn90");
		}
		if (turnAngle == 135f) 
		{
			animator.SetTrigger ("Turn135");
		}
		if (turnAngle == 180f) 
		{
			animator.SetTrigger ("Turn180");
		}
		ResetAnimatorTriggers();
	}

}
