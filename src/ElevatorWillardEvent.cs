/*
 * Runs a one-time sequence when the player enters. The entry blocks the pause panel, cursor and
 * ray input and swaps two objects. Delayed Invoke calls then step through RotateToTarget,
 * AlignCameraToHead, EndCameraRotation, StopMoving and UnlockPlayer. FixedUpdate acts on three
 * flags set along that chain: one slides the player horizontally toward displaycmentPonint, one
 * turns the camera to face target, and one blends the camera toward animatorHead's rotation. Each
 * flag has its own start time, and each lerp factor is elapsed seconds times a constant, so every
 * physics step closes a growing share of the remaining gap. UnlockPlayer restores what the trigger
 * and RotateToTarget disabled.
 */
using UnityEngine;

public class ElevatorWillardEvent : MonoBehaviour
{
    [Header("Jonathan")]

    public Transform target;
    public Transform playerCameraTransform;
    public Transform playerTransform;
    public Transform displaycmentPonint;
    public Animator animator;
    public Transform animatorHead;

    Quaternion cameraTargetRot;

    bool rotateCameraToWhillard = false;
    bool triggerLocker = false;
    bool moveToTargetPosition = false;
    bool followHead = false;

    float timeStartedLerping_RotateCamera;
    float timeStartedLerping_RotateCamera2;
    float timeStartedLerping_MoveToTarget;

    public GameObject toDisable;
    public GameObject toEnable;

    public WillardAI willardAi;

    void FixedUpdate()
    {
        if (moveToTargetPosition)
        {
            // Only x and z move, because y stays at the player's current height. With the 0.002
            // factor, after 5 s each step closes 1% of the gap.
            float timeSinceStarted = Time.time - timeStartedLerping_MoveToTarget;
            float percentageCompleteMove = timeSinceStarted;
            playerTransform.transform.position = Vector3.Lerp(playerTransform.transform.position, new Vector3(displaycmentPonint.position.x, playerTransform.position.y, displaycmentPonint.position.z), percentageCompleteMove * 0.002f);
        }
        if (rotateCameraToWhillard)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera;
            float percentageCompleteRotateCamera = timeSinceStarted;
            Vector3 dir = target.position - playerCameraTransform.transform.position;
            cameraTargetRot = Quaternion.LookRotation(dir);
            playerCameraTransform.transform.rotation = Quaternion.Lerp(playerCameraTransform.transform.rotation, cameraTargetRot, percentageCompleteRotateCamera * 0.5f);

            // This compares elapsed seconds, so turning lasts 0.8 s after RotateToTarget, with the
            // factor reaching about 0.4. Control of the camera then passes to head following.
            if (percentageCompleteRotateCamera > 0.8)
            {
                rotateCameraToWhillard = false;
                AlignCameraToHead();
            }
               
        }
        if (followHead)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera2;
            float percentageCompleteRotateCamera = timeSinceStarted;
            // The factor grows by 0.04 per second, for example to 0.48 after the 12 s before
            // EndCameraRotation.
            playerCameraTransform.transform.rotation = Quaternion.Lerp(playerCameraTransform.transform.rotation, animatorHead.rotation, percentageCompleteRotateCamera * 0.04f);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // The lock is never cleared, so the sequence runs once.
            if (!triggerLocker)
            {

                PausePanelController._instance.canOpenPausePanel = false;

                Invoke("RotateToTarget", 0.8f);

                CursorController._instance.EnabledCursor(false);  

                toEnable.SetActive(true);
                toDisable.SetActive(false);

                triggerLocker = true;

                RayController._instance.enabled = false;

                willardAi.AllignTargetToPlayer();

                Invoke("StartWillard", 1f);

                MusicBox._instance.TurnDown();
            }
        }
    }

    void StartWillard()
    {
        willardAi.canMove = true;
        willardAi.speed = 2.6f;
    }

    void RotateToTarget()
    {
        SmartFPController.FirstPersonController.instance.TMP2();
        CameraControll._instance.EnabledFPC(false);

        timeStartedLerping_MoveToTarget = Time.time;
        timeStartedLerping_RotateCamera = Time.time;

        rotateCameraToWhillard = true;
        moveToTargetPosition = true;
    }

    void AlignCameraToHead()
    {
        animator.gameObject.SetActive(true);

        timeStartedLerping_RotateCamera2 = Time.time;
        followHead = true;
        Invoke("EndCameraRotation", 12f);
    }

    void EndCameraRotation()
    {
        // Restarting this clock drops the follow factor back to zero. The camera then eases into
        // the fixed head pose set below during the 3 s before StopMoving.
        timeStartedLerping_RotateCamera2 = Time.time;

        // With the animator off, the head keeps the 270° yaw assigned here instead of an animated
        // pose.
        animator.enabled = false;

        rotateCameraToWhillard = false;
        var rot = Quaternion.identity;
        rot.eulerAngles = new Vector3(0, 270f, 0);
        animatorHead.rotation = rot;

        Invoke("StopMoving", 3f);
    }

    void StopMoving()
    {
        moveToTargetPosition = false;
        followHead = false;

        willardAi.FollowPlayer();
        UnlockPlayer();
        willardAi.headWatcher.rangeAttackLocked = false;
    }

    void UnlockPlayer()
    {
        SmartFPController.FirstPersonController.instance.TMP();
        CameraControll._instance.EnabledFPC(true);

        PausePanelController._instance.canOpenPausePanel = true;
        CursorController._instance.EnabledCursor(true);

        RayController._instance.enabled = true;
    }
}
