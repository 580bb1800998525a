using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chest opened by rotating symbol elements into place; when enough match, the lock parts move and
/// the cover slides open, then the open colliders lift it.
/// </summary>
public class Chest_RoundSymbol : MonoBehaviour {
	[Header("Ray")]
	public LayerMask mask;
	[Header("Cover")]
	public Transform cover;
	public Collider bx;
	private Camera mainCam;
	private bool isLerping;
	private float timeStartedLerping;
	private float timeTakenDuringLerp = 1f;
	private Quaternion targetRot;
	private Vector3 targetPos;
	private bool changeCoverPos;

	public Item mainItem;
	[Header("AnimationParts")]
	public List<ItemPartAnimation> animationParts = new List<ItemPartAnimation>();
	public List<Collider> openObject = new List<Collider>(); 
	public List<Chest_RoundSymbol_Element> chest_RoundSymbol = new List<Chest_RoundSymbol_Element>();

	/// <summary>
	/// Number of elements that must sit at their solved angle together.
	/// </summary>
	private int solvedCount = 2;
	void Start() {
		mainCam = GameObject.FindGameObjectWithTag("CurrentItemCamera").GetComponent<Camera>();
	}

	void Update() {
		Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit objectHitByRay;
		if(Physics.Raycast(ray, out objectHitByRay, 3f, mask)) {
			if(objectHitByRay.collider.tag == "ItemPart") {
				if(Input.GetMouseButtonDown(0)) {
					if(objectHitByRay.collider.GetComponent<Chest_RoundSymbol_Element>()) {
						objectHitByRay.collider.GetComponent<Chest_RoundSymbol_Element>().HitItem();
					}

					if(openObject.Contains(objectHitByRay.collider)) {
						// Moves the item closer to the screen for the final lid opening.
						mainItem.distanceFromScreen = 0.75f;
						ItemsController._instance.SetDistanceFromScreen = mainItem.distanceFromScreen;
						ItemsController._instance.MoveItemToCenter();
						foreach(Collider col in openObject) {
							col.enabled = false;
						}
						// Opening lerps only the rotation; targetPos is still the slid position
						// from MoveCover.
						targetRot.eulerAngles = new Vector3(-120f, 0f, 0f);
						timeStartedLerping = Time.time;
						changeCoverPos = false;
						isLerping = true;
					}
				}
			}
		}
	}

	public void AddPart(Chest_RoundSymbol_Element part) {
		// Duplicates are ignored, so one element counts once toward solvedCount.
		if(!chest_RoundSymbol.Contains(part)) {
			chest_RoundSymbol.Add(part);
			CheckSolved();
		}
	}
	public void RemovePart(Chest_RoundSymbol_Element part) {
		if(chest_RoundSymbol.Contains(part)) {
			chest_RoundSymbol.Remove(part);
		}
	}
	public void CheckSolved() {
		if(chest_RoundSymbol.Count == solvedCount) {
			GetComponent<AudioSource>().Play();
			foreach(Chest_RoundSymbol_Element part in chest_RoundSymbol) {
				// Untagging stops the raycast treating the solved elements as clickable parts.
				part.tag = "Untagged";
			}
			chest_RoundSymbol.Clear();
			foreach(ItemPartAnimation ipa in animationParts) {
				// As in ItemPuzzle, MoveToStartPos opens: it goes to the offset pose.
				ipa.MoveToStartPos();
			}
			Invoke("MoveCover", 0.5f);
		}
	}
	private void MoveCover() {
		changeCoverPos = true;
		// The cover slides 0.19 local units along z.
		targetPos = new Vector3(cover.localPosition.x, cover.localPosition.y, cover.localPosition.z + 0.19f);
		targetRot = cover.localRotation;
		timeStartedLerping = Time.time;
		isLerping = true;
	}
	private void FixedUpdate() {
		if(isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			cover.transform.localPosition = Vector3.Lerp(cover.transform.localPosition, targetPos, percentageComplete / 2f);
			cover.transform.localRotation = Quaternion.Lerp(cover.transform.localRotation, targetRot, percentageComplete / 2f);
			// At 0.85 s the slide hands over to the open colliders; the second lerp, with
			// changeCoverPos false, removes this component.
			if(percentageComplete >= 0.85f) {
				isLerping = false;
				if(changeCoverPos) {
					bx.enabled = false;
					foreach(Collider col in openObject) {
						col.enabled = true;
					}
				} else {
					Destroy(this);
				}
			}
		}
	}
}
