/*
 * Cycles through an array of camera objects with the arrow keys, keeping one active. Right steps
 * forward and wraps from the last index to 0; left steps back and wraps from 0 to the last.
 */
using UnityEngine;

public class SwitchCamera : MonoBehaviour {

    public GameObject[] cameras = new GameObject[3];
    int cameraId;

	// Use this for initialization
	void Start ()
    {
        cameras[0].SetActive(true);
        for (int i = 1; i < cameras.Length; i++)
        {
            cameras[i].SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            cameras[cameraId].SetActive(false);
            // With three cameras, pressing right at index 2 wraps to 0. Start needs at least one
            // entry because it activates cameras[0] directly.
            if (cameraId < cameras.Length-1)
            {
                cameraId++;
                cameras[cameraId].SetActive(true);
            }
            else
            {
                cameraId = 0;
                cameras[cameraId].SetActive(true);
            }
                

        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            cameras[cameraId].SetActive(false);
            if (cameraId <= 0)
            {
                cameraId = cameras.Length-1;
                cameras[cameraId].SetActive(true);
            }
            else
            {
                cameraId--;
                cameras[cameraId].SetActive(true);

            }
        }
    }
}
