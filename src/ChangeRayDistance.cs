/*
 * While an object tagged Player stays in this trigger, the ray controller's maxRayDistance is 2;
 * on exit it goes back to the value read at Start.
 */
using UnityEngine;

public class ChangeRayDistance : MonoBehaviour {

	public RayController rayController;
	private float distance = 4f;

	// Use this for initialization
	void Start () {
		distance = rayController.maxRayDistance;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			rayController.maxRayDistance = 2;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			rayController.maxRayDistance = distance;
		}
	}
}
