/*
 * Runs the closing sequence when the player enters. It blocks pause, ray, cursor and first-person
 * control, parents the camera to animationHead, enables its animator and sets two flags that
 * FixedUpdate acts on. Those flags turn the camera and the animator toward headTargert, pull the
 * camera onto the head's vertical axis, and slide the player toward displacmentPoint, using
 * factors that grow with elapsed time. Delayed calls at 4, 6.5 and 14 s enable amanda, then the
 * door animator, then the canvas.
 */
using UnityEngine;

public class EndCutsceneController : MonoBehaviour
{
    float timeStartedLerping_RotateCamera;
    float timeStartedLerping_Position;
    float timeStartedLerping_CameraPosition;

    bool rotateCameraToTarget = false;
    bool displace = false;

    Quaternion cameraTargetRot;

    Vector3 headTarget;


    public Transform cameraTransform;
    public Transform animationHead;
    public Transform displacmentPoint;
    public Animator animator;
    public Animator amanda;
    public Transform player;
    public Transform headTargert;
    public Animator doorAnimator;
    public GameObject canvas;

    /// <summary>
    /// No lock is kept, so each Player-tagged entry repeats the setup, restarts the clocks and
    /// schedules another round of delayed calls.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {

            PausePanelController._instance.canOpenPausePanel = false;
            RayController._instance.enabled = false;
            CursorController._instance.EnabledCursor(false);
            CameraControll._instance.EnabledFPC(false);

            CameraControll._instance.ChangeCameraFov(0, .1f);

            cameraTransform.SetParent(animationHead);
            animator.enabled = true;
            timeStartedLerping_RotateCamera = Time.time;
            timeStartedLerping_Position = Time.time;
            timeStartedLerping_CameraPosition = Time.time;
            // The camera is now a child of the head, so this local target keeps its height but
            // zeroes x and z.
            headTarget = new Vector3(0, cameraTransform.localPosition.y, 0f);
            displace = true;

            rotateCameraToTarget = true;

            Invoke("EnableAmanda", 4f);
            Invoke("EnableDoorAnimator", 6.5f);
            Invoke("ActiveBlackScreen", 14.0f);

            GetComponent<AudioSource>().enabled = true;
        }
    }

    void EnableAmanda()
    {
        amanda.enabled = true;
    }

    void ActiveBlackScreen()
    {
        canvas.SetActive(true);
    }

    void EnableDoorAnimator()
    {
        doorAnimator.enabled = true;
    }

    void FixedUpdate()
    {
        if (rotateCameraToTarget)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera;
            float percentageCompleteRotateCamera = timeSinceStarted;
            Vector3 dir = headTargert.position - cameraTransform.transform.position;
            cameraTargetRot = Quaternion.LookRotation(dir);  //roatiaont to Head
            // The factor rises by 0.01 per second, for example to 0.1 after 10 s. Neither flag is
            // ever cleared here.
            cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, cameraTargetRot, percentageCompleteRotateCamera * 0.01f);
            animator.transform.rotation = Quaternion.Lerp(animator.transform.rotation, cameraTargetRot, percentageCompleteRotateCamera * 0.01f);


            float timeSinceStarted2 = Time.time - timeStartedLerping_CameraPosition;
            cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, headTarget, timeSinceStarted2 * 0.01f);
        }
        if (displace)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_Position;
            float percentageCompleteRotateCamera = timeSinceStarted;
            // This pull is very slow: after 20 s, each step closes 1% of the gap.
            player.transform.position = Vector3.Lerp(player.transform.position, displacmentPoint.position, percentageCompleteRotateCamera * 0.0005f);
        }
    }
}
