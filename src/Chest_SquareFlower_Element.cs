/*
 * Moves one chest element and its align transform by set local offsets and back, easing both in
 * FixedUpdate. Start caches the resting positions that every target is built from. An outward move
 * disables the BoxCollider and, when it finishes, reports this id to the chest's CheckSolved; a
 * return re-enables the collider when it ends.
 */
using UnityEngine;

public class Chest_SquareFlower_Element : MonoBehaviour {

	public Chest_SquareFlower chest;
	public int id;

	public Vector3 addedPos;

	[Header ("Align Transform")]
	public Transform alignTrans;
	public Vector3 alignTransformAddedPos;

	bool isBack;
	bool isLerping;
	bool alignTransformIsLerping;
	float timeStartedLerping;
	float timeTakenDuringLerp = 1f;
	float speed = 2f;

	Vector3 alignTransStartPos;
	Vector3 alignTransTargetPos;

	Vector3 startPos;
	Vector3 targetPos;

	// Use this for initialization
	void Start () {

		startPos = transform.localPosition;
		alignTransStartPos = alignTrans.localPosition;
	}

	public void MoveToPosition ()
	{
		isBack = false;
		GetComponent<BoxCollider>().enabled = false;
		targetPos = startPos + addedPos;
		alignTransTargetPos = alignTransStartPos + alignTransformAddedPos;

		timeStartedLerping = Time.time;
		isLerping = true;	
	}

	public void BackToPosition ()
	{
		isBack = true;
		targetPos = startPos;
		alignTransTargetPos = alignTransStartPos;

		timeStartedLerping = Time.time;
		isLerping = true;
	}

	void FixedUpdate ()
	{
		if (isLerping)
		{
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			// Each physics step closes percentageComplete / 2 of the remaining gap. For example,
			// 0.5 s in, a quarter of the gap is covered per step. The move counts as done at 0.85
			// s because timeTakenDuringLerp is 1.
			transform.localPosition = Vector3.Lerp (transform.localPosition, targetPos, percentageComplete / speed);
			alignTrans.localPosition = Vector3.Lerp (alignTrans.localPosition, alignTransTargetPos, percentageComplete / speed);

			if (percentageComplete >= 0.85f)
			{
				isLerping = false;
				if (isBack == false)
					chest.CheckSolved (id);
				else
					GetComponent<BoxCollider>().enabled = true;
			}
		}
	}
}
