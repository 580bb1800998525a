using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Toggles a set of part animations between their two poses on each hit.
/// </summary>
public class ItemPartAniamtionsController : MonoBehaviour {
	private Collider myCollider;
	public List<ItemPartAnimation> animations = new List<ItemPartAnimation>();
	private bool closed = true;
	void Start() {
		myCollider = GetComponent<Collider>();
	}
	public void HittedItem() {
		if(!closed) {
			foreach(ItemPartAnimation ipa in animations) {
				ipa.MoveToTargetTransform();
			}
		} else {
			foreach(ItemPartAnimation ipa in animations) {
				ipa.MoveToStartPos();
			}
		}
		// The first hit runs MoveToStartPos, since the state starts closed.
		closed = !closed;
	}
}
