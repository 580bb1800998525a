/*
 * Animates one piano key. A click passes keyNumber to the controller, plays the clip, and tips the
 * key 8 degrees about local X, and after 0.1 s the key eases back up.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PianoKey : MonoBehaviour
{
    public PianoController pianoController;
    public string keyNumber = string.Empty;
    public AudioClip sound;
    AudioSource audioSource;

    Quaternion rotTarget;
    Vector3 startRot;
    Vector3 addedRot;

    float speed = 0.3f;
    float addedX = 8f;

    bool isLerping;
    float timeStartedLerping;
    float timeTakenDuringLerp = 1;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        startRot = transform.localEulerAngles;
        // Pressed pose: the start angles plus addedX on X.
        addedRot = new Vector3(startRot.x + addedX, startRot.y, startRot.z);
    }

    public void MoveKeyDown()
    {
        // Clicks are ignored until the controller enables keys.
        if(pianoController.canKeysDown)
        {
            pianoController.CheckSequence(keyNumber);

            audioSource.PlayOneShot(sound, audioSource.volume);
            rotTarget.eulerAngles = addedRot;
            timeStartedLerping = Time.time;
            isLerping = true;
        }
    }

    void MoveKeyUp()
    {
        rotTarget.eulerAngles = startRot;
        timeStartedLerping = Time.time;
        isLerping = true;
    }

    void FixedUpdate()
    {
        if(isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;

            float percentage = timeSinceStarted / timeTakenDuringLerp;
            // Eases from the current rotation on each step with factor percentage / 0.3, which is
            // about 0.33 at the 0.1 s cutoff.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, rotTarget, percentage / speed);

            // percentage is elapsed seconds over 1, so this fires after 0.1 s.
            if (percentage >= 0.1f)
            {
                isLerping = false;
                MoveKeyUp();
            }
        }
    }
}
