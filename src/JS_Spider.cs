/*
 * On the first trigger entry by the Player, saves the camera pose, freezes first-person control
 * and the cursor, plays audio, and starts the spider animator after animationTime. FixedUpdate
 * first turns the camera toward targetRot. Once 4.5 s have passed (0.3 of the 15 s lerp time), it
 * switches to drifting the camera toward targetPos. The end panel appears 15 s after that switch.
 * After another 21 s, UnlockPlayer restores the saved pose and returns control.
 */
using UnityEngine;
using SmartFPController;

public class JS_Spider : MonoBehaviour {

    private bool triggerLock;

    [Header("Spider")]
    public Animator spiderAnimtor;
    public float animationTime = 3f;

    public AudioSource audioSource;

    [Header("Transform")]
    public Transform cameraTransform;
    public Transform targetRot;
    public Transform targetPos;

    private Quaternion targetRotation;

    private float timeStartedLerping_Transform;
    private float timeTakenDuringLerp = 15f;

    private bool isTransforming;
    private bool isRotate;

    private Vector3 savedPostion = Vector3.zero;
    private Quaternion savedRotation = Quaternion.identity;

    [Header("End Panel")]
    public GameObject endPanel;

    void OnTriggerEnter (Collider other) {
        if (other.tag == "Player" && !triggerLock) {

            // The pose is saved before any camera motion so UnlockPlayer can put it back exactly.
            savedPostion = cameraTransform.position;
            savedRotation = cameraTransform.rotation;

            RotateCameraToTarget();

            audioSource.Play();
            Invoke("PlaySpiderAnimtion", animationTime);
            
            triggerLock = true;
        }
    }

    private void RotateCameraToTarget()
    {
        CameraControll._instance.EnabledFPC(false);
        CursorController._instance.EnabledCursor(false);

        timeStartedLerping_Transform = Time.time;

        isRotate = true;
    }

    private void TransformCameraToTarget() {
        Invoke("SetDarkness", 15f);

        // Restarting the clock makes the move's percentage count up from zero again instead of
        // continuing from the rotation.
        timeStartedLerping_Transform = Time.time;

        isTransforming = true;
    }

    private void PlaySpiderAnimtion () {
        spiderAnimtor.enabled = true; 
    }

	private void FixedUpdate () {
        if (isRotate)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_Transform;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            Vector3 lookPos = targetRot.position - cameraTransform.transform.position;
            targetRotation = Quaternion.LookRotation(lookPos);
            // Each step blends from the current rotation, with t = percentage / 11. At the 4.5 s
            // switch t is only about 0.027, so the turn eases in and may not fully reach the
            // target.
            cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, targetRotation, percentageComplete / 11f);

            if (percentageComplete > 0.3f)
            {
                isRotate = false;
                TransformCameraToTarget();
            }
        }

        if (isTransforming) {
            float timeSinceStarted = Time.time - timeStartedLerping_Transform;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // After 15 s of moving, percentage is 1 and t = 1/1060, about 0.00094 per fixed step,
            // so the camera creeps toward targetPos and never snaps.
            cameraTransform.transform.position = Vector3.Lerp(cameraTransform.transform.position, targetPos.position, percentageComplete / 1060f);
        }
    }

    private void SetDarkness () {
        endPanel.SetActive(true);
        Invoke("UnlockPlayer", 21f);
    }

    private void UnlockPlayer () {
        // Both flags are cleared before the pose is restored, so FixedUpdate stops overriding the
        // saved position and rotation.
        isTransforming = false;
        isRotate = false;

        cameraTransform.transform.position = savedPostion;
        cameraTransform.transform.rotation = savedRotation;

        CameraControll._instance.EnabledFPC(true);
        CursorController._instance.EnabledCursor(true);
    }
}
