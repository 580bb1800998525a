using UnityEngine;

/// <summary>
/// Symbol element that turns 90 degrees per click and reports to the chest when it rests at its
/// solved angle.
/// </summary>
public class Chest_RoundSymbol_Element : MonoBehaviour {
	private AudioSource audioSource;
	public Chest_RoundSymbol chest;
	public float rotZ;

	private Quaternion rotTarget;
	private Vector3 startRot;
	private bool isLerping;
	private float timeStartedLerping;
	private float timeTakenDuringLerp = 1f;
	private bool canPlayAudio = true;

	void Start() {
		audioSource = GetComponent<AudioSource>();
	}
	public void HitItem() {
		if(!isLerping) {
			// The element leaves the solved set as soon as it starts moving.
			chest.RemovePart(this);
			startRot = transform.localEulerAngles;
			rotTarget.eulerAngles = new Vector3(startRot.x, startRot.y, startRot.z + 90f);
			timeStartedLerping = Time.time;
			isLerping = true;
		}
	}
	private void FixedUpdate() {
		if(isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			transform.localRotation = Quaternion.Lerp(transform.localRotation, rotTarget, percentageComplete / 2f); 
			// Sound plays once per turn, 0.4 s in.
			if(percentageComplete >= 0.4f && canPlayAudio) {
				audioSource.Play();
				canPlayAudio = false;
			}
			if(percentageComplete >= 0.75f) {
				isLerping = false;

				// Only elements with rotZ 0 can ever count as solved.
				if(rotZ == 0f) {
					if(
						(transform.localEulerAngles.z > rotZ - 1f && transform.localEulerAngles.z < rotZ + 1f)
						||
						(transform.localEulerAngles.z > 359f && transform.localEulerAngles.z < 360f)) {
						chest.AddPart(this);
					}
				}
				canPlayAudio = true;
			}
		}
	}
}
