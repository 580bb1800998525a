/*
 * A one-shot trigger. With calmed set, a Monster-tagged entry switches the WillardAI to calmed
 * mode; otherwise a Player entry switches it back to normal. isLocked never clears, so it fires
 * only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class WillardTriggerActions : MonoBehaviour {
	public WillardAI willardAI;
	public bool calmed = true;

	private bool isLocked;

	private void OnTriggerEnter(Collider other) {
		if(calmed) {
			if (other.tag == "Monster" && !isLocked && willardAI != null) {
				willardAI.ChangeToCalmed();
				isLocked = true;
			}
		} else {
			if (other.tag == "Player" && !isLocked && willardAI != null) {
				willardAI.ChangeToNormal();
				isLocked = true;
			}
		}
	}
}
