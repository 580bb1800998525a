using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chest opened by pressing flower elements in the order given by solvedNumber, after the covers
/// are first opened.
/// </summary>
public class Chest_SquareFlower : MonoBehaviour {
	public BoxCollider openObject;

	[Header("Covers")]
	public Transform cover1;
	public Transform cover2;

	[Header("Ray")]
	public LayerMask mask;
	private Camera mainCam;

	private Quaternion cover1_targetRot;
	private Quaternion cover2_targetRot;

	private bool isLerping;
	private float timeStartedLerping;
	private float speed = 2f;
	private float timeTakenDuringLerp = 1f;

	/// <summary>
	/// Element ids in the order they must be pressed, one digit per press.
	/// </summary>
	public string solvedNumber = "0123";
	private string currentNumber = string.Empty;
	public List<Chest_SquareFlower_Element> chestElementns = new List<Chest_SquareFlower_Element>();
	public List<BoxCollider> bx = new List<BoxCollider>();

	private bool firstOpen = true;

	void Start() {
		mainCam = GameObject.FindGameObjectWithTag("CurrentItemCamera").GetComponent<Camera>();
		cover1_targetRot.eulerAngles = new Vector3(cover1.localEulerAngles.x - 15f, cover1.localEulerAngles.y, cover1.localEulerAngles.z);
		cover2_targetRot.eulerAngles = new Vector3(cover2.localEulerAngles.x + 15f, cover2.localEulerAngles.y, cover2.localEulerAngles.z);
	}

	public void CheckSolved(int id) {
		currentNumber = currentNumber + id.ToString();
		// A wrong press clears the sequence and returns all four elements, so Reset needs at least
		// four in the list.
		if(currentNumber != solvedNumber.Substring(0, currentNumber.Length)) {
			currentNumber = string.Empty;
			Reset();
		}
		if(currentNumber.Length == solvedNumber.Length) {
			if(currentNumber == solvedNumber) {
				foreach(Chest_SquareFlower_Element item in chestElementns) {
					// Removes the element components so they cannot be pressed after solving.
					Destroy(item);
				}
				timeStartedLerping = Time.time;
				isLerping = true;
			}
		}
	}
	private void Reset() {
		chestElementns[0].BackToPosition();
		chestElementns[1].BackToPosition();
		chestElementns[2].BackToPosition();
		chestElementns[3].BackToPosition();
	}
	void Update() {
		Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit objectHitByRay;
		if(Physics.Raycast(ray, out objectHitByRay, 3f, mask)) {
			if(objectHitByRay.collider.tag == "ItemPart") {
				if(Input.GetMouseButtonDown(0)) {
					if(objectHitByRay.collider.GetComponent<Chest_SquareFlower_Element>()) {
						Chest_SquareFlower_Element c_se = objectHitByRay.collider.GetComponent<Chest_SquareFlower_Element>();
						c_se.MoveToPosition();
					} else if(objectHitByRay.collider == openObject) {
						openObject.tag = "Untagged";
						foreach(BoxCollider b in bx) {
							b.enabled = true;
						}
						// The covers turn 120 degrees from where they are now; the Start targets
						// are overwritten here.
						cover1_targetRot.eulerAngles = new Vector3(cover1.localEulerAngles.x + 120f, cover1.localEulerAngles.y, cover1.localEulerAngles.z);
						cover2_targetRot.eulerAngles = new Vector3(cover2.localEulerAngles.x + 120f, cover2.localEulerAngles.y, cover2.localEulerAngles.z);
						timeStartedLerping = Time.time;
						isLerping = true;
					}
				}
			}
		}
	}
	private void FixedUpdate() {
		if(isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			cover1.localRotation = Quaternion.Lerp(cover1.localRotation, cover1_targetRot, percentageComplete / speed);
			cover2.localRotation = Quaternion.Lerp(cover2.localRotation, cover2_targetRot, percentageComplete / speed);

			if(percentageComplete >= 0.85f) {
				isLerping = false;
				// The first finished lerp ends the cover opening and enables openObject; the next
				// one, after solving, removes this component.
				if(firstOpen) {
					foreach(BoxCollider b in bx) {
						b.enabled = false;
					}
					firstOpen = false;
					openObject.enabled = true;
				} else {
					openObject.enabled = false;
					Destroy(this);
				}
			}
		}
	}
}
