/*
 * Plays a scripted ending as soon as it starts, with no trigger involved. Start blocks the pause
 * panel, locks the player, parents the camera to the animated model's head, and queues a fixed
 * timeline of Invoke calls. The timeline runs: camera turn and model slide from 1 s, subtitles and
 * audio at 1.2 s, Willard's animation at 4 s, the attack with a physics push and end audio at 5 s,
 * black screen at 6 s, and the next cutscene object at 9 s. Update drives the turn and slide.
 * LateUpdate keeps Willard's head facing the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using SmartFPController;

public class JS_WillardGabinet : MonoBehaviour {
    
    [Header("Jonathan Staff")]
    public Transform getHitTargetPosition;
    public Transform animationModelTransform;
    public Transform animationModelHeadTransform;
    public Transform playerTransform;
    public Transform playerCameraTransform;

    [Header("Willard Staff")]
    public AudioSource willardSource;
    public Transform whillardTransform;
    public Transform willardHead;
    public GameObject attackParticle;

    [Header("Other")]
    public AudioSource jumpscare;
    public AudioSource endAudio;
    public CadrsController cadrsController;

    private Animator animatorWhillard;
    private Animator animatorModel;

    private Quaternion cameraTargetRot;

    private float timeStartedLerping_MoveToTarget;
    private float timeStartedLerping_RotateCamera;

    private float blurTarget;

    private bool moveToTargetPosition;
    private bool rotateCameraToWhillard;

    private float speed = 0.5f;

    MotionBlur motionBlur;

    public List<GameObject> forcedObjects = new List<GameObject>();

    void Start () {
        PausePanelController._instance.canOpenPausePanel = false;

        animatorWhillard = whillardTransform.GetComponent<Animator>();
        animatorModel = animationModelTransform.GetComponent<Animator>();
        motionBlur = playerCameraTransform.gameObject.GetComponent<MotionBlur>();

        DisactivePlayer();
        ActiveAnimators();
        ActiveScene();
        // Delays count from Start, so these steps run in order of their times, not in the order
        // written.
        Invoke("SetWillardAnimation", 4f);
        Invoke("SetAnimation", 5f);
        Invoke("SetBlackScreen", 6f);
        Invoke("SetNextCutscene", 9f);
        Invoke("SetText", 1.2f);

        ActiveCameraEffects();
    }

    private void SetNextCutscene () {
        PlayerController._instnace.ResetNoiseAndGrain();
        cadrsController.gameObject.SetActive(true);
    }

    private void SetText () {
        // At 1.2 s it reapplies the player lock and pause block already set in Start.
        DisactivePlayer();
        jumpscare.enabled = true;
        TipBoxController._instance.SetSubtitles("Y’vh Iauv'abrarc! Y’vh Lusst’ghaa!", 4f);
        willardSource.enabled = true;

        PausePanelController._instance.canOpenPausePanel = false;
    }

    private void SetWillardAnimation () {
        // End audio starts 1 s after Willard's animation, at 5 s on the Start timeline.
        Invoke("SetAudio", 1f);
        animatorWhillard.SetBool("play", true);
    }

    private void SetAnimation () {
        PlayerController._instnace.DamageEffect();

        attackParticle.SetActive(true);
        // Runs once, at 5 s, together with the damage effect and the model's hit animation.
        ForceObjects();
        animatorModel.SetBool("play", true);
    }

    private void SetAudio () {
        endAudio.enabled = true;
    }

    private void SetBlackScreen () {
        BlackScreen._instance.SetBlackScreen();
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
        CursorController._instance.cursorImg.gameObject.SetActive(false);

        animationModelTransform.transform.position = playerTransform.transform.position;
        playerCameraTransform.SetParent(animationModelHeadTransform.transform);

        animationModelTransform.gameObject.SetActive(true);
        CursorController._instance.EnabledCursor(false);
        whillardTransform.gameObject.SetActive(true);

        // The turn and slide begin 1 s after the camera has been reparented.
        Invoke("TurnToWillard", 1f);
    }

    private void TurnToWillard () {
        timeStartedLerping_MoveToTarget = Time.time;
        timeStartedLerping_RotateCamera = Time.time;

        rotateCameraToWhillard = true;
        moveToTargetPosition = true;
    }

    private void ActiveCameraEffects () {
        // Motion blur is optional here; without it the scene runs with no camera effect.
        if (motionBlur != null) {
            motionBlur.blurAmount = 0.75f;
            motionBlur.enabled = true;
            motionBlur.extraBlur = true;
        }
    }

    private void LateUpdate () {
        // LateUpdate runs after animation, so this rotation replaces the animator's head pose each
        // frame. Direction is camera minus head, so the head faces the camera.
        Vector3 direction = playerCameraTransform.transform.position - willardHead.position;
        var rotation = Quaternion.LookRotation(direction);
        willardHead.transform.rotation = rotation;
    }

    private void Update () {
        if (moveToTargetPosition) {
            float timeSinceStarted = Time.time - timeStartedLerping_MoveToTarget;
            // There is no lerp-time division, so percentage equals seconds since TurnToWillard. At
            // 2 s the slide t is 0.008 and the camera t is 1.0, so the camera locks onto the head
            // from then on.
            float percentageComplete = timeSinceStarted;

            // The model keeps its own y, so the slide stays horizontal.
            animationModelTransform.transform.position = Vector3.Lerp(animationModelTransform.transform.position,
                                                                    new Vector3(getHitTargetPosition.position.x, animationModelTransform.position.y, getHitTargetPosition.position.z),
                                                                    percentageComplete * 0.004f);
        }

        if (rotateCameraToWhillard)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera;
            float percentageComplete = timeSinceStarted;

            Vector3 toWhillard = willardHead.position - playerCameraTransform.transform.position;
            // The target is recomputed every frame, so the camera tracks the moving head.
            cameraTargetRot = Quaternion.LookRotation(toWhillard);

            playerCameraTransform.transform.rotation = Quaternion.Lerp(playerCameraTransform.transform.rotation, cameraTargetRot, percentageComplete * speed);
        }
    }

    private void ForceObjects() {
        foreach (GameObject go in forcedObjects) {
            // Each listed object gets a new non-kinematic Rigidbody with gravity on.
            Rigidbody r = go.AddComponent<Rigidbody>();
            r.useGravity = true;
            r.isKinematic = false;
            Vector3 lookPos = r.transform.position - willardHead.position;
            // The push direction is not normalized, so force grows with distance from the head. An
            // object 2 units away gets a force of about 200.
            r.AddForce(lookPos * 100);
        }
    }
}
