using UnityEngine;

public class WhillardController : MonoBehaviour {

	bool enteredFloor;
	void Update () {
		RaycastHit hit;
		Vector3 down = transform.TransformDirection (Vector3.down);
		Vector3 start = transform.position;

		// This runs every frame, so while Floor is within 2 units the trigger is set again each
		// frame. The Rigidbody is added only once.
		if (Physics.Raycast (start, down, out hit, 2f))
		{
			if (hit.collider.tag == "Floor") 
			{
				this.GetComponent<Animator> ().SetTrigger ("FallDown");
				if(!gameObject.GetComponent<Rigidbody>())
				gameObject.AddComponent <Rigidbody>();
				this.GetComponent<Animator> ().applyRootMotion = false;
			}
		}
	}
}
