/*
 * Runs an entry sequence: the player's entry blocks input, parents the camera to animationHead,
 * enables the animator, plays the AudioSource and sets two flags for Update. Update turns the
 * camera and the animator toward headTargert, centers the camera on the head's vertical axis, and
 * slides the player toward displacmentPoint with factors that grow over time. At 4 s amanda gets
 * its Start trigger. At 8 s SetDarkness blacks the screen, turns on sepia and clears both flags.
 * At 10 s cadrsController is activated.
 */
using UnityEngine;

public class FindingAmandaEvent : MonoBehaviour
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

    public GameObject cadrsController;

    public BeautifyEffect.Beautify beautify;

    void OnTriggerEnter(Collider other)
    {
        // Without a lock, repeated entries restart the clocks and queue extra delayed calls.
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
            // The target is local to the head: it keeps the camera's height and zeroes x and z.
            headTarget = new Vector3(0, cameraTransform.localPosition.y, 0f);
            displace = true;

            rotateCameraToTarget = true;

            GetComponent<AudioSource>().Play();

            Invoke("EnableAmanda", 4f);
            Invoke("SetDarkness", 8f);
            Invoke("EnableCadrsController", 10f);
        }
    }

    void EnableAmanda()
    {
        amanda.SetTrigger("Start");
    }

    void EnableCadrsController()
    {
        cadrsController.SetActive(true);
    }

    void SetDarkness()
    {
        BlackScreen._instance.SetBlackScreen();

        beautify.sepia = true;
        beautify.sepiaIntensity = 0.6f;

        displace = false;
        rotateCameraToTarget = false;
    }

    /// <summary>
    /// Runs per frame rather than per physics step, so the same factors move faster at higher frame
    /// rates.
    /// </summary>
    void Update()
    {
        if (rotateCameraToTarget)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera;
            float percentageCompleteRotateCamera = timeSinceStarted;
            Vector3 dir = headTargert.position - cameraTransform.transform.position;
            cameraTargetRot = Quaternion.LookRotation(dir);  //roatiaont to Head
            // At 8 s, when motion stops, this factor has reached only 0.08.
            cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, cameraTargetRot, percentageCompleteRotateCamera * 0.01f);
            animator.transform.rotation = Quaternion.Lerp(animator.transform.rotation, cameraTargetRot, percentageCompleteRotateCamera * 0.01f);

            float timeSinceStarted2 = Time.time - timeStartedLerping_CameraPosition;
            cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, headTarget, timeSinceStarted2 * 0.01f);
        }
        if (displace)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_Position;
            float percentageCompleteRotateCamera = timeSinceStarted;
            // By 8 s the factor is 0.004, so the player covers only part of the way.
            player.transform.position = Vector3.Lerp(player.transform.position, displacmentPoint.position, percentageCompleteRotateCamera * 0.0005f);
        }
    }
}
