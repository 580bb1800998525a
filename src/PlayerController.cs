/*
 * Keeps the player's health and turns damage and three kinds of game over into camera effects.
 * TakeDamage lowers health and starts a once-per-second AddHealth tick. That tick walks a separate
 * counter back up, which sets the level the noise overlay fades to in Update. Death, Madness and
 * Caught first run CheckBehaviours to stop other systems, then set a game-over state and colour
 * the noise. FixedUpdate then drives the rest: noise rises toward 10, the camera turns toward a
 * spawned body's head, and Caught also ramps up blur. Only Death gives the camera a rigidbody, so
 * Freeze and DeactiveRigidbody depend on FlipPlayer.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using BeautifyEffect;

public class PlayerController : MonoBehaviour
{
    public static PlayerController _instnace;
    public SmartFPController.FirstPersonController fpc;
    public GameObject playerCamera;
    public int health = 10;
    /// <summary>
    /// Recovery counter raised by AddHealth; health itself keeps the lowered value here.
    /// </summary>
    int abstractHealth = 10;
    float addHealthTime = 1.0f;

    [Header("Madness")]
    public Texture2D madnessTexture;
    public GameObject animationBody;
    Transform head;
    Quaternion target;

    [Header("Death")]
    public Texture2D deathTexture;
    public Texture2D dirtTexture;
    bool damageEffecting;
    float intensityTarget;
    [HideInInspector]
    public bool isDead;

    [Header("Caught")]
    public RuntimeAnimatorController caughtRuntimeAnimController;
    public Texture2D caughtTexture;
    [HideInInspector]
    public bool canCatchPlayer = true;

    [Header("Tiredness")]
    public AudioClip tirednessClip;

    float timeStartedLerping;
    float timeTakenDuringLerp = 15f;
    bool isLerping;
    bool isTransforming;


    Rigidbody rb;

    NoiseAndGrain noiseAndGrain;
    BlurOptimized blurOptimized;
    Beautify beautify;

    bool isBluring;

    float blurSpeed = 1;
    float transformingSpeed = 1;
    float noiseAndGrainSpeed = 1;

    // Start is called before the first frame update
    void Start()
    {
        _instnace = this;
        noiseAndGrain = playerCamera.GetComponent<NoiseAndGrain>();
        blurOptimized = playerCamera.GetComponent<BlurOptimized>();
        beautify = playerCamera.GetComponent<Beautify>();
    }

    public void TakeDamage(Transform hitDirection, int damage)
    {
        if(!isDead)
        {
            health = health - damage;
            abstractHealth = health;
            // Death comes only when health drops below 0, so at exactly 0 the player lives. From
            // 10, a hit of 4 leaves 6, and a later hit of 7 leaves -1, which kills.
            if (health < 0)
            {
                Death(hitDirection);
                CancelInvoke("AddHealth");
            }
            else
            {
                DamageEffect();
                VoiceController._instance.PlayDamageAudio();
                // Regeneration ticks every addHealthTime (1 s), with the first tick after 1 s.
                InvokeRepeating("AddHealth", addHealthTime, addHealthTime);
            }
        }
    }

    void Update()
    {
        if(damageEffecting)
        {
            noiseAndGrain.intensityMultiplier = Mathf.MoveTowards(noiseAndGrain.intensityMultiplier, intensityTarget, Time.deltaTime * 5);
            // MoveTowards lands exactly on the target, so this equality ends the fade; the overlay
            // turns off only when it has faded to 0.
            if(noiseAndGrain.intensityMultiplier == intensityTarget)
            {
                if (intensityTarget == 0)
                {
                    noiseAndGrain.enabled = false;
                }

                damageEffecting = false;
            }
        }
    }

    public void DamageEffect()
    {
        // With the eye mask on, hits add no noise.
        if (!EyeMaskController._instance.dressed)
        {
            noiseAndGrain.enabled = true;
            noiseAndGrain.intensities = new Vector3(1, 0, 0);
            noiseAndGrain.intensityMultiplier = 10;
        }
    }

    public void AddHealth()
    {
        abstractHealth++;
        if(noiseAndGrain.intensityMultiplier > 0)
        {
            if (!EyeMaskController._instance.dressed)
            {
                damageEffecting = true;
            }
            // The noise target is the recovery still missing. Health 6 after a hit becomes 7 on
            // the first tick, giving a target of 3. Reaching 10 gives a target of 0, which Update
            // fades out.
            intensityTarget = 10 - abstractHealth;
        }

        if (abstractHealth >= 10)
        {
            CancelInvoke("AddHealth");
        }
    }

    public void ApplyIntensity()
    {
        // Resumes a fade whose target is still above 0, and switches the overlay back on if
        // needed.
        if(intensityTarget > 0)
        {
            damageEffecting = true;

            if(!noiseAndGrain.enabled)
            {
                noiseAndGrain.enabled = true;
                noiseAndGrain.intensities = new Vector3(1, 0, 0);
                DamageEffect();
            }
        }
    }

    public void ResetNoiseAndGrain()
    {
        noiseAndGrain.enabled = false;
    }

    void FlipPlayer(Transform hitDirection)
    {
        // The camera gets its own collider and rigidbody so it falls and tumbles under physics.
        playerCamera.AddComponent<SphereCollider>();
        playerCamera.AddComponent<Rigidbody>();
        rb = playerCamera.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.useGravity = true;
        rb.drag = 0.2f;

        Vector3 forward = hitDirection.forward;
        // Pushes back from the hit and upward: a hit facing (0,0,1) gives a force of (0,200,-200).
        rb.AddForce((-forward + Vector3.up) * 200f);

        isDead = true;
    }

    void SetHeadAnimation(RuntimeAnimatorController controller)
    {
        Vector3 pDirection = Camera.main.transform.forward; // Player Direction
        Quaternion rot = Quaternion.LookRotation(pDirection);
        // Keeps only the yaw of the look rotation, so the spawned body stands upright facing the
        // player's way.
        Quaternion rotation = Quaternion.Euler(0, rot.eulerAngles.y, 0);
        GameObject ins = Instantiate(animationBody, playerCamera.transform.parent.transform.position, rotation);     // Instantiate in front of player with his rotation
        head = ins.gameObject.GetComponent<AnimationBodyController>().head;
        // A custom controller replaces the body's animator, and the camera's turn toward its head
        // slows to half speed.
        if (controller != null)
        {
            ins.GetComponent<Animator>().runtimeAnimatorController = controller;
            transformingSpeed = 0.5f;
        }

        ins.GetComponent<Animator>().enabled = true;
        // The FPC is switched off so FixedUpdate alone steers the camera.
        CameraControll._instance.EnabledFPC(false);
        target = head.rotation;
        isTransforming = true;
    }

    void ActiveDieCameraEffects()
    {
        noiseAndGrain.enabled = true;

        // The death blur is applied fully at once, while Caught starts it at zero and lets
        // FixedUpdate ramp it up.
        blurOptimized.downsample = 1;
        blurOptimized.blurSize = 6.5f;
        blurOptimized.blurIterations = 4;
        blurOptimized.enabled = true;

        timeStartedLerping = Time.time;
        isLerping = true;
    }

    void ActiveCaughtCameraEffects()
    {
        noiseAndGrain.enabled = true;
        blurOptimized.downsample = 1;
        blurOptimized.blurSize = 0;
        blurOptimized.blurIterations = 0;
        blurOptimized.enabled = true;

        isBluring = true;

        timeStartedLerping = Time.time;
        isLerping = true;
    }

    // Madness
    public void Madness()
    {
        // Runs only from the normal state, so repeat calls after a game over do nothing.
        if(GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            CheckBehaviours();

            PlotController._instance.Vignetting(0.4f);
            GameManager._instance.playerState = GameManager.PlayerState.madness;

            // Slower noise ramp; see FixedUpdate.
            noiseAndGrainSpeed = 0.05f;

            noiseAndGrain.noiseTexture = madnessTexture;
            Color col = Color.blue;
            noiseAndGrain.intensities = new Vector3(col.r, col.g, col.b);

            SetHeadAnimation(null);

            ActiveDieCameraEffects();
            GameManager._instance.GameOver();
            isDead = true;
        }

    }

    // Die
    public void Death(Transform hitDirection)
    {
        // Unlike Madness, this has no state check.
        GameManager._instance.playerState = GameManager.PlayerState.death;

        CheckBehaviours();

        MadnessEffect._instance.StopDefinitelly();
        VoiceController._instance.PlayDeathAudio();
        PlotController._instance.Vignetting(0.4f);
        noiseAndGrain.noiseTexture = deathTexture;
        Color col = Color.red;
        noiseAndGrain.intensities = new Vector3(col.r, col.g, col.b);
        FlipPlayer(hitDirection);
        ActiveDieCameraEffects();

        #region Beautify
        beautify.lensDirtTexture = dirtTexture;
        beautify.lensDirtThreshold = 0.458f;
        beautify.lensDirtIntensity = 0.806f;
        beautify.lensDirt = true;
        #endregion

        GameManager._instance.GameOver();
        // After 1.5 s the falling camera stops rotating; at 3.5 s it stops moving under physics.
        Invoke("Freeze", 1.5f);
        Invoke("DeactiveRigidbody", 3.5f);

        isDead = true;
    }

    void DeactiveRigidbody()
    {
        rb.isKinematic = true;
        rb.useGravity = false;
    }
    
    // Caught
    public void Caught()
    {
        CheckBehaviours();
        GameManager._instance.playerState = GameManager.PlayerState.caught;
        noiseAndGrainSpeed = 0.05f;

        noiseAndGrain.noiseTexture = caughtTexture;
        Color col = Color.yellow;
        noiseAndGrain.intensities = new Vector3(col.r, col.g, col.b);
        SetHeadAnimation(caughtRuntimeAnimController);

        ActiveCaughtCameraEffects();
        GameManager._instance.GameOver();
        isDead = true;
    }

    /// <summary>
    /// Shared teardown for every game over: stops raycasting, the arms, the damage fade and health
    /// ticks, the eye mask, item viewing, the music box and madness points.
    /// </summary>
    void CheckBehaviours()
    {
        RayController._instance.enabled = false;
        ArmsController._instance.Deactive();
        damageEffecting = false;
        CancelInvoke("AddHealth");

        if (EyeMaskController._instance != null)
        {
            EyeMaskController._instance.StopMask();
        }

        if (ItemsController._instance.viewItemMode)
        {
            ItemsController._instance.PutDownItem();
        }

        MusicBox._instance.TurnDown();
        MadnessEffect._instance.SetMandessPointsToZero();
    }

    void Freeze()
    {
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }

    public void PlayTiredness()
    {
        VoiceController._instance.PlayTiredness(tirednessClip);
    }

    void FixedUpdate()
    {
        if(isLerping)
        {
            // percentage reaches 1 after 15 s, and the lerp factor is percentage times
            // noiseAndGrainSpeed. At 3 s that is 0.2 per step for Death but 0.01 for Madness and
            // Caught, so those rise far more slowly toward 10.
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentage = timeSinceStarted / timeTakenDuringLerp;
            noiseAndGrain.intensityMultiplier = Mathf.Lerp(noiseAndGrain.intensityMultiplier, 10, percentage * noiseAndGrainSpeed);
        }

        if(isTransforming)
        {
            // The head target is read again each step because the body keeps animating.
            target = head.rotation;
            playerCamera.transform.rotation = Quaternion.Lerp(playerCamera.transform.rotation, target, Time.deltaTime * transformingSpeed);
        }

        if(isBluring)
        {
            // blurSize reaches 6.5 in 6.5 s and iterations reach 4 in 4 s; the float counter is
            // rounded because blurIterations is an int.
            blurOptimized.blurSize = Mathf.MoveTowards(blurOptimized.blurSize, 6.5f, Time.deltaTime * blurSpeed);
            iteractions = Mathf.MoveTowards(iteractions, 4, Time.deltaTime * blurSpeed);
            blurOptimized.blurIterations = (int)Mathf.Round(iteractions);
        }
    }

    /// <summary>
    /// Fractional blur iteration count for the Caught ramp; it starts at 0.
    /// </summary>
    float iteractions;
}
