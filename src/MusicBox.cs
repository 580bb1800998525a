/*
 * Drives one looping AudioSource through timed volume phases. Public calls set a target volume, a
 * divisor, a phase length and mode flags, and FixedUpdate eases the volume toward the target. When
 * the phase length has elapsed, FixedUpdate picks the next phase from those flags, and fading out
 * and then in again is how clips are swapped. Other scripts reach it through the static _instance,
 * which Awake sets together with worldSource, so calls that use worldSource directly need Awake to
 * have run.
 */
using UnityEngine;
[RequireComponent (typeof(AudioSource))]
public class MusicBox : MonoBehaviour {

    public static MusicBox _instance;

    public AudioClip darkWorldClip;
    public AudioClip normalWorldClip;

    AudioSource worldSource;
    AudioClip newAudioClip;

    public bool isNormalWorld = true;
    /// <summary>
    /// Normal fade-ins end at this volume, but the clip-swap path fades to 1 instead.
    /// </summary>
    float maxVolume = 0.4f;
    float targetVolume;

    /// <summary>
    /// speed divides the elapsed seconds to give the Lerp factor, and endTime is the phase length
    /// in seconds.
    /// </summary>
    float speed = 7;
    float endTime = 1;

    float timeStartedLerping;
    bool isLerping;

    /// <summary>
    /// Set by MonsterFollowPlayer, and when a phase ends it takes priority over the other flags.
    /// </summary>
    bool followMusic;

    /// <summary>
    /// When a phase ends, changingWorld reapplies the world clip chosen by isNormalWorld and
    /// changeEnviroAudio swaps in newAudioClip; with neither set, the fading just stops.
    /// </summary>
    bool changingWorld = true;
    bool changeEnviroAudio;

    void Awake()
    {
        _instance = this;
        worldSource = GetComponent<AudioSource>();
        worldSource.volume = 0;
        worldSource.loop = true;

        if (isNormalWorld)
            worldSource.clip = normalWorldClip;
        else
            worldSource.clip = darkWorldClip;

        targetVolume = maxVolume;

        timeStartedLerping = Time.time;
        isLerping = true;

        worldSource.Play();
    }

    public void ChangeToNormalWorldMusic()
    {
        if (worldSource == null)
        {
            worldSource = GetComponent<AudioSource>();
        }

        if (!worldSource.isPlaying)
        {
            worldSource.Play();
        }

        worldSource.clip = normalWorldClip;

        speed = 30;
        endTime = 3.2f;

        isNormalWorld = true;

        // Trace: the volume fades toward 0 for 3.2 s. FixedUpdate then sees target 0, restores the
        // normal clip and fades up to 0.4 for another 3.2 s, then stops.
        targetVolume = 0;

        timeStartedLerping = Time.time;
        changeEnviroAudio = false;
        changingWorld = true;
        isLerping = true;
    }

    public void ChangeClip(AudioClip audioClip, bool darkWorld)
    {
        if(darkWorld)
        {
            darkWorldClip = audioClip;
		}
        else
        {
            normalWorldClip = audioClip;
        }
    }

    public void ChangeToDarkWorldMusic()
    {
        if (worldSource == null)
        {
            worldSource = GetComponent<AudioSource>();
        }

        if (!worldSource.isPlaying)
        {
            worldSource.Play();
        }

        worldSource.clip = darkWorldClip;
        newAudioClip = darkWorldClip;

        speed = 30;
        endTime = 3.2f;

        isNormalWorld = false;

        targetVolume = 0;

        timeStartedLerping = Time.time;
        // Unlike the normal-world switch, this ends in the changeEnviroAudio branch, which fades
        // up to volume 1 rather than maxVolume.
        changeEnviroAudio = true;
        changingWorld = false;
        isLerping = true;
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            // Elapsed seconds in the current phase, not a 0 to 1 fraction.
            float percentageComplete = timeSinceStarted / 1;

            // The factor grows with time: with speed 30 it is 0.05 after 1.5 s, so each step
            // closes 5% of the remaining gap, and the target may not be reached before the phase
            // ends.
            worldSource.volume = Mathf.Lerp(worldSource.volume, targetVolume, percentageComplete / speed);

            if(percentageComplete >= endTime)
            {
                if (!followMusic)
                {
                    if (changingWorld)
                    {
                        if (isNormalWorld)
                        {
                            worldSource.clip = normalWorldClip;
                        }
                        else
                        {
                            worldSource.clip = darkWorldClip;
                        }

                        if (!worldSource.isPlaying)
                            {
                                worldSource.Play();
                            }

                        // Target 0 means this was the fade-out half, so start the fade-in;
                        // otherwise the fade-in has finished.
                        if (targetVolume == 0)
                        {
                            targetVolume = maxVolume;
                            timeStartedLerping = Time.time;
                        }
                        else
                        {
                            isLerping = false;
                        }


                    }
                    else if(changeEnviroAudio)
                    {
                        if(newAudioClip!=null)
                        {
                            worldSource.clip = newAudioClip;
                        }
                        newAudioClip = null;

                        if (!worldSource.isPlaying)
                            {
                                worldSource.Play();
                            }

                        // Cleared so that the next phase end falls to the final else and stops
                        // fading.
                        changingWorld = false;
                        speed = 30;
                        endTime = 3.2f;

                        targetVolume = 1;
                        timeStartedLerping = Time.time;
                        isLerping = true;

                        changeEnviroAudio = false;
                    }   
                    else
                    {
                        changingWorld = true;
                        isLerping = false;
                    }
                }
                else
                {
                    // After the follow fade-out, fade the new clip up to maxVolume and leave
                    // follow mode.
                    if (!worldSource.isPlaying)
                    {
                        worldSource.Play();
                    }

                    changingWorld = false;
                    targetVolume = maxVolume;
                    timeStartedLerping = Time.time;

                    isLerping = true;
            
                    followMusic = false;
                }
            }
        }
    }

    /// <summary>
    /// Ends through the final else branch, which also sets changingWorld back to true.
    /// </summary>
    public void TurnDown()
    {
        changingWorld = false;
        changeEnviroAudio = false;
        speed = 30;
        endTime = 3.2f;
        targetVolume = 0;

        timeStartedLerping = Time.time;
        isLerping = true;
    }

    public void TurnUpWithTurnDownPrevious(AudioClip audioClip)
    {
        // Does nothing when the source already holds this clip. Otherwise it runs a 2 s fade-out,
        // then the clip swap and a 3.2 s fade up to 1.
        if(worldSource.clip != audioClip)
        {
            newAudioClip = audioClip;
            changingWorld = false;
            speed = 20;
            endTime = 2f;
            targetVolume = 0;
            timeStartedLerping = Time.time;
            changeEnviroAudio = true;
            isLerping = true;
        }
    }

    public void TurnUpInstant(AudioClip audioClip)
    {
        isLerping = false;
        worldSource.clip = audioClip;
        worldSource.volume = 1;
        worldSource.Play();
    }

    public void TurnUp(AudioClip enviroAudioClip)
    {    
        changingWorld = false;

        if(enviroAudioClip != null)
        {
            // The given clip replaces whichever stored world clip the source holds, so later world
            // switches use it; null keeps the current clip.
            if(worldSource.clip == normalWorldClip)
            {
                normalWorldClip = enviroAudioClip;
            }
            else
            {
                darkWorldClip = enviroAudioClip;
            }
        }
        else
        {
            enviroAudioClip = worldSource.clip;
        }
        
        worldSource.clip = enviroAudioClip;

        if (!worldSource.isPlaying)
            worldSource.Play();
     
        speed = 30;
        endTime = 3.2f;
        targetVolume = maxVolume;
        timeStartedLerping = Time.time;

        isLerping = true;
    }

     public void TurnUp()
    {    
        changingWorld = false;

        if (!worldSource.isPlaying)
            worldSource.Play();
     
        speed = 30;
        endTime = 3.2f;
        targetVolume = maxVolume;
        timeStartedLerping = Time.time;

        isLerping = true;
    }

    public void MonsterFollowPlayer(AudioClip clip)
    {
        // Swaps the clip at once and fades toward 0 for 1 s; the followMusic branch then fades it
        // up to maxVolume.
        worldSource.clip = clip;
        targetVolume = 0;
        speed = 7;
        endTime = 1;
        timeStartedLerping = Time.time;
        followMusic = true;
        isLerping = true;
    }

    public bool IsMute()
    {
        // Fades may stop short of 0, so anything below 0.1 counts as muted.
        if (worldSource.volume < 0.1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Looping(bool loop)
    {
        worldSource.loop = loop;
    }
}
