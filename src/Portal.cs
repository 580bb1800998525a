/*
 * Holds the settings ChangeWorld reads from a portal (centre point, direction, target world,
 * ambient colour and asset groups) and manages the portal's looping sound. SetGoingThroughAudio
 * plays the pass sound, fades this portal's loop out, turns the music down and silences the
 * connected portal at once. ChangeWorld later fades the connected portal back up with
 * ChangeVolume(1). Update moves the volume by one unit per second until it comes within 0.02 of
 * the target.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public Transform centerPoint;
    public bool goDown;
    public bool toDarkWorld;
    public Portal connectedPortal;
    public AudioSource throughAudioSource;
    public AudioSource loopAudioSource;
    public bool onFloor = true;
    private float speed = 1f;
    private bool changeVolume;
    private float volumeTarget;
    public Color ambientColor;
    public LoadAssets loadedAssets;
    public LoadAssets unloadedAssets;
    public GameObject activatedObject;

    private void Start()
    {
        this.tag = "Portal";
        this.gameObject.layer = 8;

        if (centerPoint == null)
        {
            // Without a centre point, the portal's own transform is used, so ChangeWorld always
            // gets one.
            centerPoint = transform;
        }
    }

    public void SetGoingThroughAudio()
    {
        if (throughAudioSource != null)
        {
            throughAudioSource.Play();
        }

        ChangeVolume(0);
        MusicBox._instance.TurnDown();
        // connectedPortal is used here without a check, so it must be set.
        connectedPortal.MutePortal();
    }

    public void MutePortal()
    {
        if (loopAudioSource != null)
        {
            loopAudioSource.volume = 0f;
        }
    }

    public void ChangeVolume(float target)
    {
       if(loopAudioSource != null)
        {
            // Without a loop source the call does nothing, so Update never reads a null source.
            volumeTarget = target;
            ChangeVolume();
        }
    }

    private void ChangeVolume()
    {
        changeVolume = true;
    }

    private void Update()
    {
        if (changeVolume)
        {
            loopAudioSource.volume = Mathf.MoveTowards(loopAudioSource.volume, volumeTarget, Time.deltaTime * speed);

            // Only the targets 0 and 1 stop the fade, and a fade from 1 at speed 1 takes about
            // 0.98 s to drop below 0.02. Any other target leaves Update moving the volume every
            // frame.
            if (volumeTarget == 0)
            {
                if (loopAudioSource.volume < volumeTarget + 0.02)
                {
                    changeVolume = false;
                }
            }
            else if (volumeTarget == 1)
            {
                if (loopAudioSource.volume > volumeTarget - 0.02)
                {
                    changeVolume = false;
                }
            }
        }
    }
}
