using UnityEngine;

public class Unsetparent : MonoBehaviour {

	public bool disableAnimator = true;
	public bool unsetParent;

	public void UnsetParent()
	{
		if (disableAnimator)
			this.GetComponent<Animator> ().enabled = false;
		// SetParent(null) keeps the current world position by default.
		if (unsetParent)
			this.transform.SetParent (null);
	}
}
