/*
 * Rings and rocks the clock hammer from Start until StopHammer. Audio plays while FixedUpdate
 * swings the local rotation between +5 and -5 degrees about y. StopHammer silences it, resets it
 * to zero rotation and removes the component, which ends the swinging.
 */
using UnityEngine;

public class AlarmClock_Hammer : MonoBehaviour {
	private bool isLerping;
	private float timeStartedLerping;
	private AudioSource audioSource;

	private Quaternion targetRot;
	private bool left;

	private float timeTakenDuringLerp = 1f;
	private float speed = 0.01f;

	// Start is called before the first frame update
	void Start() {
		audioSource = GetComponent<AudioSource>();
		audioSource.Play();
		targetRot.eulerAngles = new Vector3(0, 5f, 0);
		isLerping = true;
		timeStartedLerping = Time.time;
	}

	public void StopHammer() {
		audioSource.Stop();
		Quaternion zeroQaut = new Quaternion(0, 0, 0, 0);
		zeroQaut.eulerAngles = new Vector3(0, 0, 0);
		transform.localRotation = zeroQaut;
		Destroy(this);
	}

	void FixedUpdate() {
		if (isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
			// With speed 0.01 the factor is elapsed × 100, so it passes 1 after 0.01 seconds and
			// the hammer lands on each side almost at once; the side flips once 0.05 seconds have
			// passed.
			transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRot, (percentageComplete) / speed);

			if (percentageComplete >= 0.05f) {
				isLerping = false;
				if(left) {
					targetRot.eulerAngles = new Vector3(0, 5f, 0);
				} else {
					targetRot.eulerAngles = new Vector3(0, -5f, 0);
				}
				left = !left;
				isLerping = true;
				timeStartedLerping = Time.time;
			}
		}
	}
}
