/*
 * Holds a madness level from 0 to 10 and turns it into pulsing blur and fisheye effects plus
 * heartbeat and groan audio. AddMadnessPoints raises the level. At 10 or more it hands over to
 * PlayerController.Madness. Below that it restarts a repeating Unmadness decay and calls
 * StartMadness, which reads the per-level tables and schedules MadnessHit; MadnessHit then
 * reschedules itself every duration seconds. Each hit sets blur and fisheye targets that
 * FixedUpdate eases up and then back to zero. The Invoke chains by method name (MadnessHit,
 * Unmadness, PlayGroan) all share these fields, and MuteHearBeating cancels all three.
 */
using System.Collections.Generic;
using UnityEngine;

public class MadnessEffect : MonoBehaviour
{
    //instance
    public static MadnessEffect _instance;
    //madness level
    public int madnessPoints;
    //number of madness points 
    public int MandessPoints
    {
        // Madness.CountMadness reads this to cap the points it adds.
        get { return madnessPoints; }
    }
    //time when madness is freezaed to make it over again
    public float MakeMadnessAgain
    {
        get { return timeToMakeMadnessAgain; }
    }

    //time after which madness start to be lohser and lowser
    [Header("Values")]
    public float timeToMakeMadnessAgain = 4.0f;
    //time to madness 1 point go down 
    public float timeToUnmadness = 3f;
    //blur size when madness is on
    public float maxBlur = 2.0f;
    //fisheye strenth when madness is on
    public float maxFisheye = 0.4f;
    private float strongBlur = 3.0f;
    private float strongFisheye = 1.2f;
    private float strongFisheyeSpeed = 15f;
    //time between madness hits
    [Space(10)]
    public float duration = 1.0f;
    public float speed = 1.0f;
    public float fishSpeed = 1.0f;
    //fisheye and blur effect
    [Header("References")]
    public UnityStandardAssets.ImageEffects.Fisheye fisheye;
    public UnityStandardAssets.ImageEffects.BlurOptimized blur;
    //audio
    [Header("Audio")]
    public AudioSource audioSourceHeartbeat;
    public AudioSource audioSourceGroan;
    public AudioClip deadClip;
    public List<AudioClip> groansPool1 = new List<AudioClip>();
    public List<AudioClip> groansPool2 = new List<AudioClip>();
    public List<AudioClip> groansPool3 = new List<AudioClip>();
    public AudioClip slowHeartBeat;
    public AudioClip fastHeartBeat;
    private AudioClip usedClip;
    private bool canAddMadnessPoints = true;
    //per point values
    private float[] maxBlures = { 0.0f, 0.5f, 1.0f, 1.35f, 1.6f, 1.9f, 2.3f, 2.7f, 3.1f, 3.5f, 3.5f };
    /// <summary>
    /// Each table has 11 entries indexed by madnessPoints 0..10, so the level must stay in that
    /// range whenever it is used as an index.
    /// </summary>
    private float[] maxFisheyes = { 0.0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.45f, 0.5f, 0.55f, 0.55f, 0.6f, 0.6f };
    private float[] durations = { 0.0f, 1.0f, 0.95f, 0.9f, 0.8f, 0.7f, 0.7f, 0.6f, 0.6f, 0.5f, 0.5f };
    /// <summary>
    /// These values scale the fisheye lerp factor; at level 0 it is 0.1, so the fisheye returns
    /// slowly.
    /// </summary>
    private float[] fisheyeSpeed = { 0.1f, 2f, 2f, 2f, 2f, 2f, 2f, 2f, 2f, 2f, 2f };

    /// <summary>
    /// The lerp clock and flag are shared by MadnessHit, OneShotOfMadness and StrongHit; whichever
    /// runs last restarts the pulse.
    /// </summary>
    private float timeStartedLerping;
    private bool isLerping = false;
    //target values
    public float targetFisheye;
    public float targetBlurSize;
    public float targetVolume;
    //time
    private float timeTakenDuringLerp = 10.0f;
    [HideInInspector]
    public bool isAmanda = false;
    /// <summary>
    /// False while the pulse rises toward its targets, true once FixedUpdate has switched the
    /// targets to zero.
    /// </summary>
    private bool loc = false;
    /// <summary>
    /// While true, FixedUpdate fades the heartbeat volume and stops it at zero.
    /// </summary>
    private bool audioGoingDown = false;
    /// <summary>
    /// Only the isAmanda branch of GetGroanClip uses this counter.
    /// </summary>
    private int currentClip = 0;

    void Awake()
    {
        _instance = this;

        // Starts the self-rescheduling groan loop at once; at 0 points the first call only
        // schedules the next one.
        PlayGroan();
    }

    //add madness points
    public void AddMadnessPoints(int _points)
    {
        if (canAddMadnessPoints)
        {
            // The value is not clamped here; the branches below decide what a level of 10 or more
            // means.
            madnessPoints += _points;

            // From 10 up, decay stops and StartMadness is skipped, so the tables are never indexed
            // from this path at that level.
            if (madnessPoints >= 10)
            {
                CancelInvoke("Unmadness");
                PlayerController._instnace.Madness();
            }
            else
            {
                if (madnessPoints > 0)
                {
                    CancelInvoke("Unmadness");
                    // Restarting the repeat gives a full interval before the next point is lost.
                    // Example: with timeToUnmadness 3 and 4 points, the level drops to 3 after 3 s
                    // and to 2 after 6 s.
                    InvokeRepeating("Unmadness", timeToUnmadness, timeToUnmadness);
                }
                // Runs even at 0 points, which schedules a hit with table values for level 0.
                StartMadness();
            }
        }
    }

    private void PlayGroan()
    {
        if (madnessPoints > 0 && madnessPoints < 10)
        {
            audioSourceGroan.PlayOneShot(GetGroanClip());
        }

        // The integer overload of Random.Range excludes its maximum, so groans come every 8 to 14
        // seconds.
        int time = Random.Range(8, 15);
        Invoke("PlayGroan", time);
    }

    //start madness
    public void StartMadness()
    {
        audioGoingDown = false;
        // Example: at 3 points, maxBlur is 1.35, maxFisheye 0.3, duration 0.9 and fishSpeed 2.
        maxBlur = maxBlures[madnessPoints];
        maxFisheye = maxFisheyes[madnessPoints];
        duration = durations[madnessPoints];
        fishSpeed = fisheyeSpeed[madnessPoints];

        // Cancelling first keeps a single MadnessHit chain running.
        if (IsInvoking("MadnessHit"))
        {
            CancelInvoke("MadnessHit");
        }

        Invoke("MadnessHit", duration);
    }

    public void SetMandessPointsToZero()
    {
        madnessPoints = 0;
        audioSourceHeartbeat.Stop();
        audioSourceGroan.Stop();
    }

    public void ResetMadness()
    {
        // Cancels the decay, hit and groan invokes and starts the heartbeat fade before the level
        // is zeroed.
        MuteHearBeating();
        isLerping = false;
        SetMandessPointsToZero();
        fisheye.strengthX = 0.0f;
        fisheye.strengthY = 0.0f;
        blur.blurSize = 0.0f;
        // The groans stay scheduled, so they come back with new madness.
        PlayGroan();
    }

    //first madness hit on madness start
    private void MadnessHit()
    {
        // Sets the heartbeat from the level as it stands at this hit.
        SetAudio();

        blur.enabled = true;
        
        // FixedUpdate measures pulse progress from this moment.
        timeStartedLerping = Time.time;
       
        targetBlurSize = maxBlur;
        targetFisheye = maxFisheye;
      
        // Repeats until StartMadness reschedules it or Unmadness at zero or MuteHearBeating
        // cancels it.
        Invoke("MadnessHit", duration);
        isLerping = true;
        loc = false;
    }

    //when times out 1 madness point go down
    private void Unmadness()
    {
        if (madnessPoints > 0)
        {
            madnessPoints--;
            // The level is already lowered, so the tables give the values of the new level.
            maxBlur = maxBlures[madnessPoints];
            maxFisheye = maxFisheyes[madnessPoints];

            // At zero, duration is left as it was because the hit chain is cancelled instead.
            if (madnessPoints != 0)
            {
                duration = durations[madnessPoints];
            }
            else
            {
                CancelInvoke("MadnessHit");

                audioGoingDown = true; //audio will go down on the minimal madness level
            }

            fishSpeed = fisheyeSpeed[madnessPoints];
        }
    }

    private AudioClip GetGroanClip()
    {
        // Stays null when no branch below matches, or after the isAmanda path has used its two
        // clips.
        AudioClip clip = null;

        if (!isAmanda)
        {
            // Draws again until the clip differs from the last one; a pool of a single clip gives
            // that clip again.
            do
            {
                // Levels 1–3 use pool 1, 4–6 pool 2 and 7–9 pool 3. PlayGroan calls this only
                // within 1..9, which every case here covers.
                if (madnessPoints > 0 && madnessPoints < 4)
                {
                    clip = groansPool1[Random.Range(0, groansPool1.Count)];
                    if (groansPool1.Count < 2) break;
                }
                else if (madnessPoints >= 4 && madnessPoints < 7)
                {
                    clip = groansPool2[Random.Range(0, groansPool2.Count)];
                    if (groansPool2.Count < 2) break;
                }
                else if (madnessPoints >= 7 && madnessPoints < 10)
                {
                    clip = groansPool3[Random.Range(0, groansPool3.Count)];
                    if (groansPool3.Count < 2) break;
                }
            } while (clip == usedClip);
        }
        else
        {
            // Plays groansPool1[0] and then [1] in order, then nothing more.
            if(currentClip < 2)
            {
                clip = groansPool1[currentClip];
                currentClip++;
            }
        }

        // Stored so the next random draw can avoid repeating this clip.
        usedClip = clip;

        return clip;
    }

    private AudioClip GetHeartbeatClip()
    {
        // A level of 6 or more gives the fast beat, 4–5 the slow beat, and 3 or less no heartbeat.
        if (madnessPoints >= 6)
        {
            return fastHeartBeat;
        }
        else if (madnessPoints > 3 && madnessPoints < 6)
        {
            return slowHeartBeat;
        }
        else
        {
            return null;
        }
    }

    //set hearbeat
    private void SetAudio()
    {
        // Without a clip the heartbeat source keeps its current state, including any running fade.
        if (GetHeartbeatClip() != null)
        {
            audioSourceHeartbeat.clip = GetHeartbeatClip();
            // Volume goes back to 1, which undoes an earlier fade.
            audioSourceHeartbeat.volume = 1;
            audioSourceHeartbeat.Play();
        }
    }

    //deactivate madness (used for dead)
    public void StopDefinitelly()
    {
        // canAddMadnessPoints is never set back to true in this class, so later AddMadnessPoints
        // and StrongHit calls add nothing.
        SetMandessPointsToZero();
        canAddMadnessPoints = false;
        MuteHearBeating();
        isLerping = false;
    }

    //madness effect on hearbeat
    public void OneShotOfMadness()
    {
        // A single pulse with fixed targets; it is not rescheduled, and setting audioGoingDown
        // fades the heartbeat right after it starts.
        SetAudio();

        blur.enabled = true;

        timeStartedLerping = Time.time;

        targetFisheye = 0.4f;
        targetBlurSize = 2f;
        audioGoingDown = true;
        isLerping = true;
        loc = false;
    }

    //lerp fisheye and blur
    void FixedUpdate()
    {
        if (isLerping) //blur and fisheye lerping
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            // Progress is elapsed time over 10 s. Each step moves the current value part of the
            // way to the target. Example: at 0.1 s with fishSpeed 2, the fisheye covers 2% of the
            // remaining distance.
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            fisheye.strengthX = Mathf.Lerp(fisheye.strengthX, targetFisheye, percentageComplete * fishSpeed);
            fisheye.strengthY = Mathf.Lerp(fisheye.strengthX, targetFisheye, percentageComplete * fishSpeed);
            blur.blurSize = Mathf.Lerp(blur.blurSize, targetBlurSize, percentageComplete * speed * 3);

            // 0.03 of 10 s is a 0.3 s rise; then the targets become zero and the clock restarts,
            // and the blur turns off 0.4 s into the fall.
            if (percentageComplete >= 0.03f && !loc) //setting down values
            {
                timeStartedLerping = Time.time;

                targetFisheye = 0;
                targetBlurSize = 0;

                loc = true;
            }
            else if (percentageComplete >= 0.04f && loc)
            {
                blur.enabled = false;
            }
        }

        if(audioGoingDown) //sound is going down
        {
            // At 0.2 volume per second, a full-volume heartbeat takes 5 s to fade out.
            audioSourceHeartbeat.volume = Mathf.MoveTowards(audioSourceHeartbeat.volume, 0, Time.deltaTime * 0.2f);

            // MoveTowards lands exactly on 0, so this equality check ends the fade.
            if(audioSourceHeartbeat.volume == 0)
            {
                audioGoingDown = false;
                audioSourceHeartbeat.Stop();
            }
        }
    }

    //stop madness invokes
    public void MuteHearBeating()
    {
        if(IsInvoking("Unmadness"))
        {
            CancelInvoke("Unmadness");
        }

        if(IsInvoking("MadnessHit"))
        {
            CancelInvoke("MadnessHit");
        }

        if(IsInvoking("PlayGroan"))
        {
            CancelInvoke("PlayGroan");
        }

        // The groan loop is cancelled here too; ResetMadness restarts it, but StopDefinitelly does
        // not.
        audioGoingDown = true;
    }

    //strong madness hit
    public void StrongHit(int madness)
    {
        // Stronger fixed values drive this one pulse. AddMadnessPoints then runs StartMadness
        // below level 10, which resets maxBlur, maxFisheye and fishSpeed from the tables for later
        // hits; the targets set here stay in place.
        audioGoingDown = false;
        maxBlur = strongBlur;
        maxFisheye = strongFisheye;
        fishSpeed = strongFisheyeSpeed;

        blur.enabled = true;

        timeStartedLerping = Time.time;

        targetBlurSize = maxBlur;
        targetFisheye = maxFisheye;

        isLerping = true;
        loc = false;

        AddMadnessPoints(madness);
    }
}
