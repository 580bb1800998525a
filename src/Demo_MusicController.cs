/*
 * The first time an object tagged Player enters, this starts the music, and the optional second
 * source, and eases the main volume toward maxVolumeTarget; later entries are ignored. If turnDown
 * is set, the end of the rise schedules a thunder sound 1 s later and a fade to 0 that starts 10 s
 * later.
 */
using UnityEngine;

public class Demo_MusicController : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioSource audioSource2;
    public AudioSource thunderstormAudioSource;

    public float maxVolumeTarget = 1;
    public bool turnDown;

    private bool triggerLock = false;
    private bool isLerping;
    private float timeStartedLerping;
    private float timeTakenDuringLerp = 1f;
    private float speed = 30f;
    private float endTime = 3.2f;
    private float target = 1f;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !triggerLock)
        {
            if (audioSource2 != null)
            {
                audioSource2.Play();
            }
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
            timeStartedLerping = Time.time;
            target = maxVolumeTarget;
            isLerping = true;
            triggerLock = true;
        }
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // Each fixed step closes elapsed/30 of the remaining gap, for example 0.05 at 1.5 s,
            // and the easing stops at 3.2 s.
            audioSource.volume = Mathf.Lerp(audioSource.volume, target, percentageComplete / speed);
            if (percentageComplete >= endTime)
            {
                isLerping = false;
                if(turnDown)
                {
                    Invoke("ThunderstormHit", 1);
                    Invoke("TurnDown", 10);
                    // Clearing turnDown stops the fade-out's own finish from scheduling thunder
                    // and another fade.
                    turnDown = false;
                }
            }
        }
    }
    void TurnDown()
    {
        timeStartedLerping = Time.time;
        target = 0;
        isLerping = true;
    }

    void ThunderstormHit()
    {
        thunderstormAudioSource.Play();
    }
}
