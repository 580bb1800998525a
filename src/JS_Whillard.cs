/*
 * Scripts a cutscene on the first trigger entry by the Player. It enables both animators, turns
 * off first-person control and the cursor, toggles the listed objects, and parents the player
 * camera to the head of an animated body model placed at the player. FixedUpdate runs flag-gated
 * lerps: the model slides toward getHitTargetPosition, Whillard turns toward the model, and the
 * camera turns toward Whillard. When Whillard and the model come within 2.4 units, Hit starts the
 * attack, timed blur changes and the eyelid closing. The eyelid closing ends in a fade, cleared
 * objectives and ShowEndPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BeautifyEffect;
using UnityStandardAssets.ImageEffects;

public class JS_Whillard : MonoBehaviour {

    [Header("Transforms")]
    public Transform whillardTransform;
    public Transform animationModelTransform;
    public Transform animationModelHeadTransform;
    public Transform playerTransform;
    public Transform playerCameraTransform;
    public Transform getHitTargetPosition;

    private Animator animatorWhillard;
    private Animator animatorModel;

    [Header("Audio")]
    public AudioSource hitAS;
    public AudioSource seeAS;
    public AudioSource heartAS;

    [Header("Eyelids")]
    public Image eyelid_1;
    public Image eyelid_2;

    private Quaternion cameraTargetRot;
    private Quaternion whillardTargetRot;
    private Quaternion modelTargetRot;

    [Header("End Object")]
    public GameObject endObject;

    private bool countDistance;
    private bool triggerLock;

    private float timeStartedLerping_MoveToTarget;
    private float timeStartedLerping_Eyelids;
    private float timeStartedLerping_RotateCamera;
    private float timeStartedLerping_RotateWhillard;

    private float blurTarget;

    private bool isBluring;
    private bool moveToTargetPosition;
    private bool rotateToModel;
    private bool rotateCameraToWhillard;
    private bool closeEyelids;
    private bool audioLock;
    private bool isRotateX;

    MotionBlur motionBlur;
    private Beautify beautify;
    private BlurOptimized blurOptimized;

    private float z;

    public GameObject chair;

    public List<GameObject> deactivatedObjects = new List<GameObject>();
    public List<GameObject> activatedObjects = new List<GameObject>();

    /// <summary>
    /// With a lerp time of 1 s, every percentageComplete below equals the seconds since its own
    /// start time.
    /// </summary>
    private float timeTakenDuringLerp = 1f;

    /// <summary>
    /// Scale factors on elapsed seconds give the slide and eyelid t: after 5 s the slide uses 0.02
    /// and the eyelids 0.01. The rotations use 0.5 and reach t = 1 after 2 s.
    /// </summary>
    private float speed_moveToTarget = 0.004f;
    private float speed_closeEyelids = 0.002f;
    private float speed = 0.5f;

    public bool basement = true;

    private bool blurStarted = false;

    public CadrsController cadrsController;
    public AudioSource audioSource;

    public Animator lampAnimation;

    public MusicBox musicBox;

    void Start () {
        animatorWhillard = whillardTransform.GetComponent<Animator>();
        animatorModel = animationModelTransform.GetComponent<Animator>();
        // The motion blur, Beautify and blur components are all read from the player camera object
        // once, here.
        motionBlur = playerCameraTransform.gameObject.GetComponent<MotionBlur>();
        beautify = playerCameraTransform.gameObject.GetComponent<Beautify>();
        blurOptimized = playerCameraTransform.GetComponent<BlurOptimized>();
    }

    void OnTriggerEnter (Collider other) {
        if (other.tag == "Player" && !triggerLock) {
            ActiveAnimators();
            // Order matters: animators first, then the player lock, then ActiveScene, which
            // reparents the camera and starts the lerp clocks.
            DisactivePlayer();
            ActiveScene();

            //Lamp
            if (lampAnimation != null) {
                lampAnimation.enabled = true;
            }

            triggerLock = true;
        }
    }

    private void ActiveAnimators () {
        animatorModel.enabled = true;
        animatorWhillard.enabled = true;
    }

    //Start Whillards cutmoved
    private void DisactivePlayer () {       
        CameraControll._instance.EnabledFPC(false);
    }

    private void ActiveScene () {
        // Hides the cursor image object as well as disabling the cursor controller below.
        CursorController._instance.cursorImg.gameObject.SetActive(false);

        isRotateX = true;

        foreach (GameObject go in deactivatedObjects) {
            go.SetActive(false);
        }

        foreach (GameObject go in activatedObjects) {
            go.SetActive(true);
        }

        musicBox.TurnDown();

        animationModelTransform.gameObject.SetActive(true);

        CursorController._instance.EnabledCursor(false);
        whillardTransform.gameObject.SetActive(true);

        // The model is placed at the player's position before the camera is parented to its head,
        // so the camera then follows the animated head.
        animationModelTransform.transform.position = playerTransform.transform.position;
        playerCameraTransform.SetParent(animationModelHeadTransform.transform);

        //Set transform for Whillard. Body +  head.
        Vector3 toWhillard = whillardTransform.position - playerCameraTransform.transform.position;
        // x is forced to -30 whatever the positions are, and z is offset by the field z. The
        // camera target is computed once here, so it does not follow Whillard afterwards.
        toWhillard.x = -30;
        toWhillard.z += z;
        cameraTargetRot = Quaternion.LookRotation(toWhillard);

        // All three lerps share a start time, so their percentages advance together.
        timeStartedLerping_MoveToTarget = Time.time;
        timeStartedLerping_RotateCamera = Time.time;
        timeStartedLerping_RotateWhillard = Time.time;

        moveToTargetPosition = true;
        rotateCameraToWhillard = true;
        rotateToModel = true;
    }

    private void Hit () {
        if (chair != null) {
            chair.SetActive(false);
        }

        animatorWhillard.SetBool("attack", true);
        // Hit timeline: strong blur at 0.4 s, eyelids start closing at 0.5 s, blur target 0 at 2.4
        // s, and blur target 3 at 6.4 s.
        Invoke("BlurHit", 0.4f);

        animatorModel.SetBool("play", true);
        hitAS.enabled = true;

        // Stopping the slide leaves the model where it was when the distance check fired.
        moveToTargetPosition = false;
        Invoke("CloseEyelids", 0.5f);
    }

    private void BlurHit () {      
        SetStrongBlur();
        Invoke("ChangeBlurTargetToZero", 2f);
    }

    private void ChangeBlurTargetToZero () {
        blurTarget = 0f;
        isBluring = true;
        Invoke("ChangeBlurTargetToMax", 4f);
    }

    private void ChangeBlurTargetToMax () {
        blurTarget = 3f;
        isBluring = true;
    }

    private void CloseEyelids () {
        timeStartedLerping_Eyelids = Time.time;
        closeEyelids = true;
        SetStrongBlur();
    }

    private void ActiveCameraEffects () {
        motionBlur.blurAmount = 0.45f;
        motionBlur.enabled = true;
        beautify.depthOfField = true;
        beautify.depthOfFieldTargetFocus = whillardTransform;
        beautify.depthOfFieldFocusSpeed = 0.08f;
        beautify.depthOfFieldFocalLength = 0.2f;
    }

    private void SetStrongBlur () {
        // Clears isBluring so any pending blur transition is dropped while the strong settings
        // apply.
        isBluring = false;
        blurOptimized.downsample = 1;
        blurOptimized.blurSize = 2.54f;
        blurOptimized.blurIterations = 3;
        blurOptimized.enabled = true;
    }

    void FixedUpdate () {
        // The distance check runs on every fixed step, whether or not the trigger has fired yet.
        // Setting countDistance makes Hit run only once.
        if (!countDistance) {
            float distance = Vector3.Distance(whillardTransform.position, animationModelTransform.position);

            if (distance < 2.4f) {
                Hit();
                countDistance = true;
            }
        }

        if (moveToTargetPosition) {
            float timeSinceStarted = Time.time - timeStartedLerping_MoveToTarget;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // Each step moves a fraction of the remaining gap. At 5 s that fraction is 0.02, so
            // the slide slows as the model nears the target.
            animationModelTransform.transform.position = Vector3.Lerp(animationModelTransform.transform.position, getHitTargetPosition.position, percentageComplete * speed_moveToTarget);
        }

        if (rotateToModel) {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateWhillard;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            Vector3 toModel = animationModelTransform.transform.position - whillardTransform.transform.position;
            whillardTargetRot = Quaternion.LookRotation(toModel);
            // Blended as rotations, so the turn takes the short way across 0/360 degrees.
            whillardTransform.rotation = Quaternion.Lerp(whillardTransform.rotation, Quaternion.Euler(whillardTransform.eulerAngles.x, whillardTargetRot.eulerAngles.y, whillardTransform.eulerAngles.z), percentageComplete * speed);
        }

        if (rotateCameraToWhillard) {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            playerCameraTransform.transform.rotation = Quaternion.Lerp(playerCameraTransform.transform.rotation, cameraTargetRot, percentageComplete * speed);

            // The sighting audio switches on once, 0.3 s after the turn starts; audioLock stops it
            // from repeating.
            if (percentageComplete > 0.3f && !audioLock) {
                seeAS.enabled = true;
                audioLock = true;
            }

            // After 1 s the depth-of-field and motion blur come on and the camera turn stops.
            // Whillard's turn toward the model keeps running.
            if (percentageComplete > 1f) {
                ActiveCameraEffects();
                rotateCameraToWhillard = false;
            }
        }

        if (closeEyelids) {
            float timeSinceStarted = Time.time - timeStartedLerping_Eyelids;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // The eyelid images close toward fixed local positions with t = seconds × 0.002, which
            // is 0.012 at 6 s. The heartbeat volume fades at the same rate.
            eyelid_1.transform.localPosition = Vector3.Lerp(eyelid_1.transform.localPosition, new Vector3(0,88,0), percentageComplete * speed_closeEyelids);
            eyelid_2.transform.localPosition = Vector3.Lerp(eyelid_2.transform.localPosition, new Vector3(0,-168,0), percentageComplete * speed_closeEyelids);

            heartAS.volume = Mathf.Lerp(heartAS.volume, 0f, percentageComplete * speed_closeEyelids);

            // This is already true on the first eyelid step, so the blur target is set once, right
            // away; blurStarted prevents repeats.
            if (percentageComplete < 5 && !blurStarted)
            {
                blurTarget = 3f;
                isBluring = true;
                blurStarted = true;
            }

            // Past 6 s the objectives are cleared, a one-second fade starts and the end panel
            // follows in 2 s. Clearing closeEyelids makes this run only once.
            if (percentageComplete > 6) {
                GameManager._instance.objectives.Clear();
                Invoke("ShowEndPanel", 2f);
                BlackScreen._instance.Fade(1f, 1f);
                closeEyelids = false;
            }
        }
    }

    private void ShowEndPanel () {
        // Turns off every camera effect enabled earlier, sets the black screen, starts the
        // optional cutscene and end object, and hides the eyelid images.
        Camera.main.nearClipPlane = 0.01f;
        if (audioSource != null) {
            audioSource.enabled = true;
        }

        motionBlur.enabled = false;
        beautify.depthOfField = false;
        blurOptimized.enabled = false;

        BlackScreen._instance.SetBlackScreen();

        if (cadrsController != null) {
            cadrsController.ActiveCutscene(1f);
        }

        if (endObject != null) {
            endObject.SetActive(true);
        }

        eyelid_1.enabled = false;
        eyelid_2.enabled = false;
    }
}
