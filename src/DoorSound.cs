/*
 * Plays a looping creak while the door's rigidbody moves, and a one-off close sound when the door
 * swings back to its closed angle. The local z angle is compared with closeLimit: opening past it
 * arms soundBlockade, and the next time the angle is at or below the limit the close sound plays
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class DoorSound : MonoBehaviour {

    private Rigidbody rb;
    private AudioSource sound;
    bool soundBlockade;
    public AudioSource closeSound;
    public float closeLimit = 0.1f;
    // Use this for initialization


    public float z;
    public float y;
    public float x;
    public float yCon = -1;
    bool locker;

    public AudioSource open;
    public AudioSource close;


	void Start () {
       rb = GetComponent<Rigidbody>();
        if (GetComponent<AudioSource>())
        {
            sound = GetComponent<AudioSource>();

        }
    }
	
	// Update is called once per frame
	void Update () {

        if (closeSound != null)
        {

            if (transform.localEulerAngles.z <= closeLimit && soundBlockade)
            {
                if (rb.velocity.sqrMagnitude > 0)
                {
                    // The close volume follows squared speed, e.g. 0.4 gives 0.6; at rest it falls
                    // back to 1.
                    closeSound.volume = rb.velocity.sqrMagnitude * 1.5f;
                }
                else
                {
                    closeSound.volume = 1;
                }
                closeSound.Play();
                soundBlockade = false;
            }
            // A squared speed above 0.1 keeps the creak playing; otherwise it is stopped.
            if (rb.velocity.sqrMagnitude > 0.1f)
            {
                PlaySound(1);
            }
            else if (rb.velocity.sqrMagnitude < -0.01f)
            {
                PlaySound(-1);
            }
            else
            {
                sound.Stop();
            }
            

        }
    }

    void PlaySound(int direction) {
        if (transform.localEulerAngles.z > closeLimit)
        {
            soundBlockade = true;
        }
        if (!sound.isPlaying)
        {
            sound.Play();
            
        }
        // The creak volume is three times the squared speed, e.g. 0.2 gives 0.6.
        sound.volume = rb.velocity.sqrMagnitude * direction * 3f ;
    }
}
