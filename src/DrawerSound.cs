/*
 * Plays a creak while the drawer's rigidbody moves, keyed to local y position. Dropping below
 * closeLimit arms soundBlockade. Reaching closeLimit again plays the close sound once, louder the
 * faster it moves.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(AudioSource))]
public class DrawerSound : MonoBehaviour {
    private Rigidbody rb;
    private AudioSource sound;
    bool soundBlockade;
    public AudioSource closeSound;
    public float closeLimit = 180.5f;
    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        if (closeSound != null)
        {
            if (transform.localPosition.y>=closeLimit && soundBlockade ) {
                if (rb.velocity.sqrMagnitude > 0)
                {
                    closeSound.volume = rb.velocity.sqrMagnitude * 1.5f;
                }
                else
                {
                    closeSound.volume = 1;
                }
                closeSound.Play();
                soundBlockade = false;
            }
        }

        // The creak check runs even when no close sound is assigned.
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
    void PlaySound(int direction)
    {
        if (transform.localPosition.y < closeLimit)
        {
            soundBlockade = true;
        }
        if (!sound.isPlaying)
        {
            sound.Play();

        }
        // For example, a squared speed of 0.5 gives 1.5, which the AudioSource clamps to 1.
        sound.volume = rb.velocity.sqrMagnitude * direction * 3f;
    }
}
