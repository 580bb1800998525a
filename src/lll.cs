/*
 * A component whose Start is empty, so it adds no behaviour.
 */
using UnityEngine;

public class lll : MonoBehaviour {

	void Start ()
    {
       
	}
}
