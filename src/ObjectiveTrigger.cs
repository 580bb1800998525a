/*
 * Empty component: Start and Update have no body, so attaching it has no run-time effect.
 */
using UnityEngine;

public class ObjectiveTrigger : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
