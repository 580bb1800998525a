/*
 * When a Monster-tagged collider enters, it halts the WillardAI, marks it no longer chasing,
 * allows ranged attacks and starts the timed ranged-attack chain.
 */
using UnityEngine;

public class WillardElevatorEvent : MonoBehaviour {
	public WillardAI willardAi;

	private void OnTriggerEnter(Collider other) {
		if(other.tag == "Monster") {
			willardAi.isFollowingPlayer = false;
			willardAi.canMove = false;
			willardAi.speed = 0f;
			willardAi.canRangeAttack = true;
			willardAi.StartRangeAttack();
		}
	}
}
