/*
 * A one-use trigger. With stop off, the player entering starts the creature: it plays the Start
 * trigger and turns movement and search on. With stop on, a Monster-tagged entry blocks catching
 * and calls StopFollowingPlayer, and Unused reopens it after 5 seconds.
 */
using UnityEngine;

public class ActiveMonster : MonoBehaviour {
	public MomoAI momoAI;
	public MomoWatcher momoWatcher;

	private bool used;
	public bool stop = false;

	private void OnTriggerEnter(Collider other) {
		if(!used) {
			if (other.tag == "Player" && !stop) {
				momoAI.animator.SetTrigger("Start");
				momoAI.GetALife(0.01f, false);
				momoAI.canMove = true;
				momoAI.canSearch = true;
				used = true;
			} else if(other.tag == "Monster" && stop) {
				momoWatcher.canCatchPlayer = false;
				momoWatcher.StopFollowingPlayer(false);
				Invoke("Unused", 5f);
				used = true;
			}
		}
	}

	private void Unused() {
		used = false;
		momoWatcher.canCatchPlayer = true;
	}
}
