using UnityEngine;

/// <summary>
/// Plays animClip on the attached Animation when B is pressed.
/// </summary>
public class PlayClipOnB : MonoBehaviour {

    Animation anim;
    public AnimationClip animClip;
	// Use this for initialization
	void Start ()
    {
        anim = GetComponent<Animation>();

    }
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.B))
        {
            Debug.Log("Input B");
            anim.clip = animClip;
            anim.Play();
        }
	}
}
