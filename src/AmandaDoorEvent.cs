/*
 * Start checks the player state once and, in the normal state, RotateToTarget switches off
 * first-person control, the pause panel, the ray and the cursor, then raises two flags that Update
 * reads every frame. Update then eases the camera toward headTargert and the player toward
 * displacmentPoint. Three timed Invoke calls move the scene on: the cursor dot hides at 2 s, the
 * animator starts and the camera switches to following followingPoint at 6 s, and cadrsController,
 * the idle trigger and the cutscene controller start at 15 s. Nothing in this class clears the two
 * flags, so both eases keep running for the life of the object.
 */
using UnityEngine;

/// <summary>
/// Cutscene that runs only when the player arrives in the normal state: locks input, slides the
/// player and turns the camera.
/// </summary>
public class AmandaDoorEvent : MonoBehaviour
{
    private float timeStartedLerping_RotateCamera;
    private float timeStartedLerping_Position;
    private float timeStartedLerping_CameraPosition;
    private bool rotateCameraToTarget;
    private bool displace;
    private Quaternion cameraTargetRot;
    private Vector3 headTarget;
    public Transform cameraTransform;
    public Transform animationHead;
    public Transform displacmentPoint;
    public Animator animator;
    public Transform player;
    public Transform followingPoint;
    public GameObject cadrsController;
    public Transform headTargert;
    public CutsceneAnimationController cac;
    private bool followPoint;
    public Animator jonathanAnimator;

    private void Start()
    {
        if(GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            RotateToTarget();
        }
    }

    private void Update()
    {
        if (rotateCameraToTarget)
        {
            // The factor is the elapsed seconds times a small constant, and each frame lerps from
            // the current rotation, so the turn speeds up over time. After 10 s the factor is 10 ×
            // 0.01 = 0.1 per frame, and from 100 s on Lerp clamps it to 1, so the camera snaps to
            // the target.
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera;
            float percentageComplete = timeSinceStarted;
        
            // The look direction is recomputed every frame, so the camera keeps aiming at
            // headTargert if it moves.
            Vector3 targetDir = headTargert.position - cameraTransform.transform.position;
            cameraTargetRot = Quaternion.LookRotation(targetDir);

            // Once ActiveAnimator sets followPoint, the camera matches followingPoint's rotation
            // at a tenth of the rate, still timed from the cutscene start: at 6 s the factor is
            // 0.006.
            if(!followPoint)
            {
                cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, cameraTargetRot, percentageComplete * 0.01f);
            }
            else
            {
                cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, followingPoint.rotation, percentageComplete * 0.001f);
            }
        }

        if (displace)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_Position;
            float percentageComplete = timeSinceStarted;

            // The player keeps its own height, so only the horizontal position moves. The factor
            // grows as elapsed seconds × 0.0005 and reaches 1 only after 2000 s.
            Vector3 movePos = new Vector3(displacmentPoint.position.x, player.position.y, displacmentPoint.position.z);

            player.transform.position = Vector3.Lerp(player.transform.position, movePos, percentageComplete * 0.0005f);
        }
    }

    private void RotateToTarget()
    {
        // ToggleMask is called only when dressed, so a player who isn't wearing the mask doesn't
        // have it toggled on.
        if(EyeMaskController._instance.dressed)
        {
            EyeMaskController._instance.ToggleMask();
        }

        CameraControll._instance.EnabledFPC(false);
        PausePanelController._instance.canOpenPausePanel = false;
        RayController._instance.enabled = false;
        CursorController._instance.EnabledCursor(false);

        // Both start times are stamped here, and Update measures its growing lerp factors from
        // them.
        displace = true;
        timeStartedLerping_Position = Time.time;

        rotateCameraToTarget = true;
        timeStartedLerping_RotateCamera = Time.time;

        // Invoke finds these methods by name, so renaming HideDot, ActiveAnimator or
        // ActiveCadrsConstroller stops the timers from firing.
        Invoke("HideDot", 2f);
        Invoke("ActiveAnimator", 6f);
        Invoke("ActiveCadrsConstroller", 15f);

    }

    private void HideDot()
    {
        CursorController._instance.cursorImg.enabled = false;
    }

    private void ActiveCadrsConstroller()
    {
        cadrsController.SetActive(true);
        jonathanAnimator.SetTrigger("SetIdle");
        cac.enabled = true;
    }

    private void ActiveAnimator()
    {
        animator.enabled = true;
        followPoint = true;
    }
}
