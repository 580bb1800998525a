using UnityEngine;

public class ToggleObjectsOnG : MonoBehaviour {
     

    public GameObject a;
    public GameObject b;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.G))
        {
            Debug.Log("g");
             // Each object flips its own state, so if a and b start opposite they stay opposite;
             // if both start equal they toggle together.
             a.SetActive(!a.activeSelf);
            b.SetActive(!b.activeSelf);
        }
	}
}
