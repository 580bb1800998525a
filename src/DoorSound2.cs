/*
 * Plays one-shot sounds as a door swings past a threshold on its world y angle. Reaching zCon or
 * below plays the open sound. Coming back into the two-degree band just above zCon plays the close
 * sound. locker alternates between the two so each plays once per crossing, and checks begin only
 * one second after start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoorSound2 : MonoBehaviour {
    public float y;
    public float zCon;
    Rigidbody rb;
    public AudioSource open;
    public AudioSource close;
    bool locker;
    bool timeLocker=true;
	// Use this for initialization
	void Start () {
        rb = GetComponent<Rigidbody>();
        Invoke("ChangeTimerLocker",1);
	}

    void ChangeTimerLocker() {
        timeLocker = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (!timeLocker)
        {
            y = transform.eulerAngles.y;

            if (transform.eulerAngles.y <= zCon)
            {

                if (!locker)
                {
                    float volume = 0;
                    if (rb.velocity.sqrMagnitude > 0)
                    {
                        volume = rb.velocity.sqrMagnitude * 1.5f;

                    }
                    else
                    {
                        volume = 1;
                    }
                    if (volume > 1)
                        volume = 1;

                    if (open != null)
                    {
                        open.PlayOneShot(open.clip, volume);
                    }

                    locker = true;
                }

            }
            else
            {
                if (transform.eulerAngles.y >= zCon)
                {
                    // Only the band from zCon to zCon+2 counts as closing, so a swing that jumps
                    // past it in one frame plays no close sound and leaves locker set.
                    if (transform.eulerAngles.y <= zCon + 2)
                    {
                        if (locker)
                        {
                            float volume = 0;
                            if (rb.velocity.sqrMagnitude > 0)
                            {
                                volume = rb.velocity.sqrMagnitude * 1.5f;

                            }
                            else
                            {
                                volume = 1;
                            }
                            if (volume > 1)
                                volume = 1;
                            if (close != null)
                            {
                                close.PlayOneShot(close.clip, volume);
                            }
                            locker = false;

                        }

                    }

                }
            }
        }
	}
}
