/*
 * Activates g in the frame the P key goes down.
 */
using UnityEngine;

public class ShowObjectOnP : MonoBehaviour {

    public GameObject g;

	void Update ()
    {
        if(Input.GetKeyDown(KeyCode.P))
        {
            g.SetActive(true);
        }
	}
}
