/*
 * Central singleton that plays a plot's voice clip and subtitles and takes over the view while it
 * lasts. A Plot fills in the clip, text, hide time and objective through the setters, calls
 * SetPlot and then StartVignetting. StartVignetting locks first-person control, deepens the
 * vignette and lets FixedUpdate turn the camera toward the target. UnlockPlayer later releases
 * control, called either from FixedUpdate or from an Invoke timer. The path it takes depends on
 * three flags set in StartVignetting: unlockPlayer, anim and isItem.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PlotController : MonoBehaviour
{
    public static PlotController _instance;
    [Header("References")]
    public VignetteAndChromaticAberration vignette;
    public SmartFPController.FirstPersonController fpc;
    public Transform cameraTransform;
    public RayController rayController;
    [Header("Audio")]
    private AudioClip clip;
    private float textHideTime;
    private Objective objective;
    private Quaternion targetRotation;
    private Transform target;
    [HideInInspector]
    public bool isTransforming;
    private bool isVignetting;
    private bool unlockPlayer;
    /// <summary>
    /// Each Vignetting call restarts its lerp. FixedUpdate eases the intensity toward this target
    /// by elapsed seconds / 6 per step and stops after 1 s, when the step is 1/6.
    /// </summary>
    private float vignetteIntensityTarget = 0.4f;
    private float timeStartedLerping_Vignette;
    private float timeStartedLerping_Transform;
    private bool anim;
    private bool isItem;
    public Plot currentPlot;
    private string textString = string.Empty;

    public AudioClip CurrectClip
    {
        set
        {
            clip = value;
        }
    }

    public string TextString
    {
        set
        {
            textString = value;
        }
    }

    public float TextHideTime
    {
        set
        {
            textHideTime = value;
        }
    }

    public Objective SetObjective
    {
        set
        {
            objective = value;
        }
    }

    private void Awake()
    {
        // Set in Awake, so a Plot calling in its own Start always finds it.
        _instance = this;
    }

    public void PlayAudioOnTime(float time)
    {
        // PlayAudio runs after the delay and reads clip and textString only then, so setters
        // called in the meantime change what plays.
        Invoke("PlayAudio", time);
    }

    private void PlayAudio()
    {
        if (clip != null)
        {
            VoiceController._instance.PlayAudio(clip);
        }

        // The text is cleared after it's shown, so a later plot without a clip, which sets no
        // text, doesn't repeat it.
        if(textString != string.Empty)
        {
            TipBoxController._instance.SetSubtitles(textString, textHideTime);
            textString = string.Empty;
            TextString = textString;
        }
    }

    private void FixedUpdate()
    {

        if (isVignetting)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_Vignette;
            float percentageComplete = timeSinceStarted;
            vignette.intensity = Mathf.Lerp(vignette.intensity, vignetteIntensityTarget, percentageComplete / 6);
            if(percentageComplete >= 1)
            {
                isVignetting = false;
            }
        }
        if (isTransforming)
        {            
            float timeSinceStarted = Time.time - timeStartedLerping_Transform;
            // The factor is raw seconds divided by 9. When unlockPlayer is set, control returns at
            // 0.9 s, when the factor is 0.1. Otherwise the turn continues until an invoked
            // UnlockPlayer clears isTransforming.
            float percentageComplete = timeSinceStarted;

            if (target != null && cameraTransform != null)
            {
                Vector3 targetDir = target.position - cameraTransform.transform.position;
                // The rotation is recomputed each step, so a moving target keeps being tracked.
                targetRotation = Quaternion.LookRotation(targetDir);

                cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, targetRotation, percentageComplete / 9);
            }

            if(percentageComplete >= 0.9 && unlockPlayer)
            {
                UnlockPlayer();
                isTransforming = false;
            }
        }
    }

    public void Vignetting(float target)
    {
        vignetteIntensityTarget = target;
        timeStartedLerping_Vignette = Time.time;
        isVignetting = true;
    }

    public void StartVignetting(Transform plotTarget, float unlockTime, bool unlockPlayer, bool item)
    {
        isItem = item;
        anim = false;
        // Set again for a plot with a target, so one without starts the same whatever came before.
        this.unlockPlayer = false;

        if (plotTarget != null)
        {
            fpc.TMP2();
            CameraControll._instance.EnabledFPC(false);
            CursorController._instance.EnabledCursor(false);
            Vignetting(0.2f);
            rayController.enabled = false;
            target = plotTarget;

            timeStartedLerping_Transform = Time.time;
            isTransforming = true;
        }

        // A pending unlock from an earlier plot is cancelled so it can't release this plot's lock
        // early.
        if (IsInvoking("UnlockPlayer"))
        {
            CancelInvoke("UnlockPlayer");
        }

        if (plotTarget != null)
        {
            // An animated target always unlocks on the timer and sets anim, so UnlockPlayer still
            // calls fpc.TMP even though unlockPlayer is false.
            if (plotTarget.GetComponent<Animator>())
            {
                this.unlockPlayer = false;
                isItem = false;
                anim = true;
                Invoke("UnlockPlayer", unlockTime);
                return;
            }
            else
            {
                // With unlockPlayer true, FixedUpdate unlocks at 0.9 s and the check below sets no
                // timer.
                this.unlockPlayer = unlockPlayer;
            }
        }

        int id = -1;

        if(currentPlot != null)
        {
            id = currentPlot.id;

            if(id == -1)
            {
                // Plots without an id always unlock after unlockTime, even when unlockTime is -1;
                // like an animated target, a target turned to gives the look back then.
                Invoke("UnlockPlayer", unlockTime);
                this.unlockPlayer = false;
                anim = plotTarget != null;
                return;
            }
        }
       
        // An unlockTime of -1 sets no timer, so the player stays locked until something else calls
        // UnlockPlayer.
        if (unlockTime != -1)
        {
            if(!this.unlockPlayer)
            {
                Invoke("UnlockPlayer", unlockTime);
            }
        }
        else
        {
            this.unlockPlayer = false;
        }
    }

    public void UnlockPlayer()
    {
        Vignetting(0);

        if(unlockPlayer || anim || isItem)
        {
            fpc.TMP();
        }

        isTransforming = false;

        // Item plots leave the cursor, first-person control and the ray as they are.
        if (!isItem)
        {
            CursorController._instance.EnabledCursor(true);
            CameraControll._instance.EnabledFPC(true);            
            rayController.enabled = true;
        }

        // The objective is notified once and then cleared, so a later unlock doesn't notify it
        // again.
        if(objective != null)
        {
            objective.OnItem();
            objective = null;
        }
    }

    public void SetPlot(Plot plot)
    {
        // A null plot is ignored, and the previous plot is kept.
        if (plot != null)
        {
            currentPlot = plot;
        }
    }
}
