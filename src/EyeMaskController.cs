/*
 * Puts the mask on and takes it off, and drives its camera effects while it is worn. ToggleMask
 * checks ownership, restriction and player state, then TakeUp or TakeOff start arm animations
 * whose callbacks apply or remove the vignette, LUT, noise, field of view and scene object swaps.
 * While the mask is worn, Update counts wearing time, pulses the vignette, raises noise strength
 * once a second and, past a threshold, adds madness points at a fixed interval. Camera components
 * are fetched on first use, and the noise settings in place before the mask are saved so removing
 * it restores them. NoiseAndGrainEffectSettings holds one noise configuration.
 */
using UnityEngine;
using BeautifyEffect;
using UnityEngine.Events;

public class EyeMaskController : MonoBehaviour
{

    public static EyeMaskController _instance;

    [Header("Audio")]
    public AudioClip putOnClip;

    AudioSource audioSource;
    MaskObjectsController maskObjectsController;
    Beautify beautify;
    Beautify beautifyStart;
    UnityStandardAssets.ImageEffects.NoiseAndGrain noiseAndGrain;   
    AmplifyColorEffect amplify;
    AmplifyColorEffect amplifyStart;

    [HideInInspector]
    public bool canHideMask;
    [HideInInspector]
    public bool canShowMask;

    [HideInInspector]
    public bool dressed = false;
    /// <summary>
    /// Increase of the noise multiplier per counted second, set in GetCameraComponents as (max -
    /// start) / timeToCountMadness; with defaults (2 - 0.2) / 20 = 0.09. It is set to zero when the
    /// non-eye mask is applied.
    /// </summary>
    float noiseMultiplier;
    float addingNoiseMultiplierTime = 0;
    float vignettingAlphaTarget;

    [Space(10)]
    public Texture maskBlendTexture;

    public Texture2D noiseShapeTexture;
	public Texture2D noiseShapeTerrorTexture;

    /// <summary>
    /// Seconds the mask has been worn; it counts back down while the mask is off, so wearing it
    /// again soon starts with stronger noise and reaches the madness threshold sooner.
    /// </summary>
    float dressingTime = 0;
    /// <summary>
    /// Time accumulated past the madness threshold; it is not cleared when the mask comes off.
    /// </summary>
    float nextMadnessWaveTime = 0;

    [Header("Madness Settings")]
    /// <summary>
    /// After this amount of time player with a mask will start to gain madness.
    /// </summary>
    public float timeToCountMadness = 20f;
    /// <summary>
    /// How often new madness check will happend.
    /// </summary>
    public float timeToAddMadness = 3f;

    /// <summary>
    /// What do we want to add.
    /// </summary>
    public int addMadnessPoint = 2;

    [HideInInspector]
    public float maskFov = 90;

    float startNoiseMultiplier = 0.2f;
    float maxNoiseMultiplier = 2f;

    float startFov = 60f;

    [HideInInspector]
    public bool restrict;

    [HideInInspector]
    public bool enablePlayerActions;

    public bool owned;
    public bool activated;

    /// <summary>
    /// Noise settings captured when the mask effect turns on and re-applied when it turns off.
    /// </summary>
    NoiseAndGrainEffectSettings startSettings;
    NoiseAndGrainEffectSettings maskEffectSettings;

    /// <summary>
    /// Text ids passed to UIController.ReturnText for the restriction tips.
    /// </summary>
    private int restrictTextId_takeOff = 63;
    private int restrictTextId_putOn = 64;

    [HideInInspector]
    public bool eyeMask = true;

    private void Start()
    {
        _instance = this;
        // A mask owned from the start can be put on right away.
        canShowMask = owned;
    }

    /// <summary>
    /// Caches the main camera's effect components and copies the vignette colour, LUT texture and
    /// blend amount into separate Beautify and AmplifyColorEffect objects that serve only as
    /// holders of the original values. Callers run it when beautify is still null.
    /// </summary>
    void GetCameraComponents()
    {

        startFov = Camera.main.fieldOfView;
        Transform cam = Camera.main.transform;

        beautify = cam.GetComponent<Beautify>();
        beautifyStart = new Beautify();
        beautifyStart.vignettingColor = beautify.vignettingColor;
        noiseAndGrain = cam.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndGrain>();
        amplify = cam.GetComponent<AmplifyColorEffect>();
        amplifyStart = new AmplifyColorEffect();
        amplifyStart.LutTexture = amplify.LutTexture;
        amplifyStart.BlendAmount = amplify.BlendAmount;
        noiseMultiplier = (maxNoiseMultiplier - startNoiseMultiplier) / timeToCountMadness;

        if (maskObjectsController == null)
        {
            maskObjectsController = FindObjectOfType<MaskObjectsController>();
        }
       
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        CountDressingTime();
    }

    /// <summary>
    /// Copies a settings object onto the noise component; nothing happens if the camera had no such
    /// component.
    /// </summary>
    void ApplyEffect(NoiseAndGrainEffectSettings settings)
    {
        if (noiseAndGrain != null)
        {
            if (settings.noiseTexture != null)
            {
                 noiseAndGrain.noiseTexture = settings.noiseTexture;
            }
            else {
                noiseAndGrain.noiseTexture = null;
            }

            noiseAndGrain.intensities = settings.intensities;
            noiseAndGrain.intensityMultiplier = settings.intensityMultiplier;
            noiseAndGrain.enabled = settings.isEnable;
        }

    }

    /// <summary>
    /// canShowMask is cleared at once, so a second toggle while the put-on animation plays cannot
    /// start it again. canHideMask only becomes true in TakeUpEnd, the animation's completion
    /// callback.
    /// </summary>
    void TakeUp()
    {
        LockPlayerActions(true);
        if (beautify == null)
        {
            GetCameraComponents();
        }
      

        ArmsController._instance.PlayTakeUpMask(TakeUpEnd);
        canShowMask = false;
        Invoke("PlayAudio", 0.5f);
        // The repeating vignette retarget keeps running after the mask is on; StopMask cancels it.
        InvokeRepeating("ChangeVignettingColor", 0.1f, 0.1f);
    }

    /// <summary>
    /// The take-down itself runs one second later in PlayTakeDownAnimation; clearing canHideMask
    /// now makes the toggle ignore presses until TakeOffEnd allows putting the mask on again.
    /// </summary>
    void TakeOff()
    {
        BlackScreen._instance.Fade(2f,1);
        LockPlayerActions(true);
        Invoke("PlayTakeDownAnimation", 1f);
        canHideMask = false;
    }

    public void CheckHavingMask()
    {
        // Strips the effects of a worn or half-applied mask and makes it ready to put on again,
        // leaving the player locked.
        if (!canShowMask)
        {
            DeactiveMaskEffect();
            LockPlayerActions(true);
            canShowMask = true;
            canHideMask = false;
        }

    }

    void PlayTakeDownAnimation()
    {
        DeactiveMaskEffect();
        ArmsController._instance.PlayTakeDownMask(TakeOffEnd);

        // enablePlayerActions is a one-shot request: when it is set, movement and camera look are
        // re-enabled here and the flag is cleared.
        if (enablePlayerActions) {
            CameraControll._instance.EnabledFPC(true);
            CameraControll._instance.EnabledCameraLooking(true);
            enablePlayerActions = false;
        }
    }

    void TakeUpEnd()
    {     
        ActiveMaskEffect();   
        LockPlayerActions(false);
        canHideMask = true;
        
    }

    void TakeOffEnd()
    {
        DeactiveMaskEffect();
        LockPlayerActions(false);
        canShowMask = true;
    }
 
    /// <summary>
    /// activated mirrors the lock, and StopMask only acts while it is true.
    /// </summary>
    void LockPlayerActions(bool lockPlayer)
    {
        RayController._instance.enabled = !lockPlayer;
        CursorController._instance.EnabledCursor(!lockPlayer);
        activated = lockPlayer;
    }

    void ChangeVignettingColor()
    {
         // Re-picked every 0.1 s while TakeUp's repeat is active.
         vignettingAlphaTarget = Random.Range(0.09f,0.11f);
    }

    void CountDressingTime()
    {
        if (dressed)
        {
            dressingTime += Time.deltaTime;
            addingNoiseMultiplierTime += Time.deltaTime;

            //Beating vignetting effect
            float alpha = Mathf.MoveTowards(beautify.vignettingColor.a, vignettingAlphaTarget, Time.deltaTime);
            // MoveTowards with Time.deltaTime moves alpha at most 1 per second, so it covers the
            // 0.09 to 0.11 band within hundredths of a second, and the colour is forced to black.
            beautify.vignettingColor = new Color(0,0,0,alpha);

            //Gaining noise effect around player with a mask
            if (addingNoiseMultiplierTime >= 1)
            {
	            
				// Only the eye mask raises noise. With the default 0.09 step, ten counted seconds
				// lift the multiplier from 0.2 to about 1.1.
				if(eyeMask)
				{
				 noiseAndGrain.intensityMultiplier += noiseMultiplier;
				}
                	addingNoiseMultiplierTime = 0;
            }

            //Count time to adding madness
            if (dressingTime >= timeToCountMadness)
            {
                // With defaults, madness starts 20 seconds after the mask goes on and then adds 2
                // points every 3 seconds.
                nextMadnessWaveTime += Time.deltaTime;
                if (nextMadnessWaveTime >= timeToAddMadness)
                {
                    nextMadnessWaveTime = 0;
                    MadnessEffect._instance.AddMadnessPoints(addMadnessPoint);
                }
            }

        }
        // Without the mask the counted dressing time slowly goes back down
        else if(dressingTime > 0)
        {
            dressingTime -= Time.deltaTime;
            
        }
    }

    void PlayAudio()
    {
        // Fetched here as well, since PutOnMask can schedule this before GetCameraComponents has
        // run.
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        audioSource.PlayOneShot(putOnClip);
    }

    public void ToggleMask()
    {
        // Acts only for an owned mask outside plot sequences; inside a restricted area or outside
        // the normal player state it shows the take-off tip instead.
        if (owned && !ItemsController._instance.playPlot)
        {
            if (!restrict && GameManager._instance.playerState == GameManager.PlayerState.normal)
            {
                if (ItemsController._instance.viewItemMode)
                {
                    ItemsController._instance.PutDownItem();
                }

                // The cycle alternates the flags: TakeUp clears canShowMask, TakeUpEnd sets
                // canHideMask, TakeOff clears canHideMask and TakeOffEnd sets canShowMask.
                if (canHideMask)
                {
                    if (SmartFPController.FirstPersonController.instance.enabled)
                    {
                        TakeOff();
                    }
                    else
                    {
                        // With the first-person controller disabled, a tip appears only if the
                        // player is dead; otherwise the press is ignored.
                        if (PlayerController._instnace.isDead)
                        {
                            TipBoxController._instance.SetTip(UIController._instance.ReturnText(restrictTextId_takeOff));
                        }                       
                    }
                }
                if (canShowMask)
                {

                    if (SmartFPController.FirstPersonController.instance.enabled)
                    {
                        TakeUp();
                    }
                    else
                    {
                        if (PlayerController._instnace.isDead) {
                            TipBoxController._instance.SetTip(UIController._instance.ReturnText(restrictTextId_putOn));
                        }                       
                    }
                
                }
            }
            else
            {
                TipBoxController._instance.SetTip(UIController._instance.ReturnText(restrictTextId_takeOff));
            }
        }
    }

    /// <summary>
    /// Turning the effects on saves the current noise settings before overwriting them. The mask
    /// noise starts at start + rate × dressingTime, for example 0.2 + 0.09 × 10 = 1.1 when ten
    /// seconds of earlier wear are still counted. Turning them off restores the saved values and
    /// lets PlayerController reapply its intensity.
    /// </summary>
    void ToggleCameraEffects(bool active)
    {
        if (active)
        {
            beautify.vignettingColor = new Color(0, 0, 0, 0.09f);
            amplify.BlendAmount = 0;
            if (eyeMask)
            {
                amplify.LutTexture = maskBlendTexture;                
            }

            startSettings = new NoiseAndGrainEffectSettings(noiseAndGrain.noiseTexture, noiseAndGrain.intensities, noiseAndGrain.intensityMultiplier, noiseAndGrain.enabled);

			Texture2D noiseShape;
	
			if(eyeMask)
			{
				 noiseShape = noiseShapeTexture;
			}else
			{
				 // The non-eye mask uses the terror texture with a zero rate, so its multiplier
				 // stays at 0.2 and never grows.
				 noiseShape = noiseShapeTerrorTexture;
				 noiseMultiplier = 0f;
			}

			maskEffectSettings = new NoiseAndGrainEffectSettings(noiseShape, new Vector3(0.17f, 0.21f, 1), startNoiseMultiplier + (noiseMultiplier * dressingTime), true);

            ApplyEffect(maskEffectSettings);
        }
        else
        {
            if (beautify != null)
            {
                beautify.vignettingColor = beautifyStart.vignettingColor;
            }

            if (amplify != null)
            {
                amplify.BlendAmount = amplifyStart.BlendAmount;
                amplify.LutTexture = amplifyStart.LutTexture;
            }


            ApplyEffect(startSettings);

            PlayerController._instnace.ApplyIntensity();
        }

        if (beautify != null)
        {
            beautify.vignetting = active;
        }
    }

    public void ActiveMaskEffect()
    {

        // The eye mask swaps scene objects; the other mask instead stops the player from being
        // caught and calls ToggleMomos.
        if (MaskObjectsController._instance != null && eyeMask)
        {
            MaskObjectsController._instance.ToggleObjects(true);            
        }

		if(!eyeMask)
		{
			PlayerController._instnace.canCatchPlayer = false;
			MaskObjectsController._instance.ToggleMomos(true);
		}

        // Fetched here too, because this can be called without going through TakeUp.
        if (beautify == null)
        {
            GetCameraComponents();
        }

        dressed = true;
        ToggleCameraEffects(true);
        SetCameraMaskFOV();
    }

    public void DeactiveMaskEffect()
    {

		if (MaskObjectsController._instance != null && eyeMask)
		{
			MaskObjectsController._instance.ToggleObjects(false);
		}

		if(!eyeMask)
		{
			PlayerController._instnace.canCatchPlayer = true;
			MaskObjectsController._instance.ToggleMomos(false);
		}

        dressed = false;
        ToggleCameraEffects(false);
        // Restores the FOV read from the main camera in GetCameraComponents.
        SetCameraFOV(startFov);
    }

    void SetCameraFOV(float fov)
    {
        CameraControll._instance.ChangeCurrentCamerasFov(fov);
        CameraControll._instance.ChangeCameraFov(0, 2.5f);
    }

    public void SetCameraMaskFOV()
    {
        SetCameraFOV(maskFov);
    }

    /// <summary>
    /// Shows a tip and allows taking the mask off without a put-on animation.
    /// </summary>
    public void ActiveMaskController()
    {
        TipsManager._instance.SetTip(0, 7f, 0f);
        canHideMask = true;
    }

    public void PutOnMask()
    {
        // Only schedules the put-on sound, two seconds later.
        Invoke("PlayAudio", 2f);
    }

    public void StopMask()
    {
        // During a locked transition, cancels pending sound, vignette retargeting and take-down,
        // then deactivates the arms.
        if (activated)
        {
            if (IsInvoking("PlayAudio"))
            {
                CancelInvoke("PlayAudio");
            }

            if (IsInvoking("ChangeVignettingColor"))
            {
                CancelInvoke("ChangeVignettingColor");
            }

            if (IsInvoking("PlayTakeDownAnimation"))
            {
                CancelInvoke("PlayTakeDownAnimation");
            }

            ArmsController._instance.Deactive();
        }
    }
}

public class NoiseAndGrainEffectSettings
{
    public Texture2D noiseTexture;
    public Vector3 intensities;
    public float intensityMultiplier;
    public bool isEnable;

    public NoiseAndGrainEffectSettings(Texture2D noiseTexture, Vector3 intensities, float intensityMultiplier, bool isEnable)
    {
        this.noiseTexture = noiseTexture;
        this.intensities = intensities;
        this.intensityMultiplier = intensityMultiplier;
        this.isEnable = isEnable;
    }

}
