using UnityEngine;

/// <summary>
/// Moves a part between its start pose and the pose offset by addedPos and addRot.
/// </summary>
public class ItemPartAnimation : MonoBehaviour {
	private bool isLerping;
	private float timeStartedLerping;
	private float timeTakenDuringLerp = 1f;
	private Vector3 posTarget;
	private Vector3 startPos;
	private Quaternion startRot;
	private Quaternion rotTarget;
	public float speed = 0.1f;

	[Header("Added Transform")]
	public Vector3 addedPos = new Vector3(0f, 0f, 0f);
	public Vector3 addRot = new Vector3(0f, 0f, 0f);

	private void Start() {
		// Start pose is captured once, so later moves are relative to the pose at startup.
		startPos = transform.localPosition;
		startRot = transform.localRotation;
	}

	public void MoveToTargetTransform() {
		// Despite the name, this returns the part to the captured start pose.
		posTarget = startPos;
		rotTarget = startRot;
		timeStartedLerping = Time.time;
		isLerping = true;
	}
	public void MoveToStartPos() {
		// Despite the name, this goes to the offset pose, e.g. start z 0.2 plus 0.05 gives 0.25.
		posTarget = new Vector3(startPos.x + addedPos.x, startPos.y + addedPos.y, startPos.z + addedPos.z);
		Vector3 tmpEulerAngles = startRot.eulerAngles;
		rotTarget.eulerAngles = new Vector3(tmpEulerAngles.x + addRot.x, tmpEulerAngles.y + addRot.y, tmpEulerAngles.z + addRot.z);
		timeStartedLerping = Time.time;
		isLerping = true;
	}
	private void FixedUpdate() {
		if(isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			// With speed 0.1 the factor reaches 1 after 0.1 s, so the part snaps to the target
			// well before the 0.5 s stop.
			transform.localPosition = Vector3.Lerp(transform.localPosition, posTarget, percentageComplete / speed);
			transform.localRotation = Quaternion.Lerp(transform.localRotation, rotTarget, percentageComplete / speed);
			if(percentageComplete >= 0.5f) {
				isLerping = false;
			}
		}
	}
}
