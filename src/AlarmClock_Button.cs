/*
 * Clicking this clock part through the item camera turns it toward 180 degrees about its local z
 * axis, then stops the hammer and removes itself. Update only detects a click on its own ItemPart
 * collider within 3 units, and FixedUpdate runs the turn.
 */
using UnityEngine;

public class AlarmClock_Button : MonoBehaviour {
	public LayerMask mask;
	public AlarmClock_Hammer hammer;

	private Camera mainCam;
	private Collider myCollider;
	private Quaternion targetRot;
	private bool isLerping;
	private float timeStartedLerping;

	private float speed = 0.5f;
	private float timeTakenDuringLerp = 1f;

	private void Start() {
		mainCam = GameObject.FindGameObjectWithTag("CurrentItemCamera").GetComponent<Camera>();
		myCollider = GetComponent<Collider>();
	}

	private void Update() {
		Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 3f, mask)) {
			if (hit.collider.tag == "ItemPart") {
				if (Input.GetMouseButtonDown(0) && hit.collider == myCollider) {
					targetRot.eulerAngles = new Vector3(0, 0, 180f);
					timeStartedLerping = Time.time;
					isLerping = true;
				}
			}
		}
	}

	void FixedUpdate() {
		if (isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
			// The factor is elapsed seconds / 1 / 0.5, twice the elapsed time, and each step eases
			// from the current rotation, so at the 0.4-second cutoff below the factor is 0.8.
			transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRot, (percentageComplete) / speed);

			if (percentageComplete >= 0.4f) {
				isLerping = false;
				hammer.StopHammer();
				// Untagging stops later ItemPart raycasts from matching this part, and
				// Destroy(this) removes only this component.
				tag = "Untagged";
				Destroy(this);
			}
		}
	}
}
