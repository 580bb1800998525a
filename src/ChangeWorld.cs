/*
 * Drives the camera through a portal in two lerp phases. GoThroughPortal saves the camera's local
 * position and world rotation, locks input, records the portal and sets a target in the player's
 * local space with a field of view of 120. FixedUpdate eases toward that target until the elapsed
 * seconds reach percentageCompleteTime. It then moves the player into the other world and calls
 * BackToPosition, whose second lerp returns the camera to the saved pose and field of view before
 * input is restored. FirstPortal can swap in other timing values through the public properties for
 * one pass and put the old ones back afterwards.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ChangeWorld : MonoBehaviour
{
    /// <summary>
    /// Divisor of the lerp factor in FixedUpdate, so a larger value gives a slower ease.
    /// </summary>
    private float speed = 30f;
    private float startBloomTime = 1f;
    /// <summary>
    /// Seconds after which each phase ends. Because timeTakenDuringLerp is 1, the elapsed fraction
    /// equals elapsed seconds.
    /// </summary>
    private float percentageCompleteTime = 4f;
    public RayController rayController;
    public Transform cameraTransform;
    /// <summary>
    /// Offsets between the worlds: the player moves up 1000 and forward 5000 units, or down and
    /// back by the same amounts when the portal goes down.
    /// </summary>
    private float y = 1000f;
    private float z = 5000f;
    private bool toDarkWorld;
    public Transform player;
    private bool goDown;
    private float fovTarget;
    private float startFov;
    private Camera cam;
    private Vector3 savedPosition;
    private Vector3 targetPosition;
    private Quaternion savedRotation;
    private Quaternion targetRotation;
    private float timeTakenDuringLerp = 1f;
    private bool isLerping;
    private bool revertion;
    private float timeStartedLerping;
    private FirstPortal firstPortal;
    private float startCameraNear;
    private Portal currentPortal;

    public float ChangingSpeed
    {
        set
        {
            speed = value;
        }
        get
        {
            return speed;
        }
    }

    public float ChangingStartBloomTime
    {
        set
        {
            startBloomTime = value;
        }
        get
        {
            return startBloomTime;
        }
    }

    public float ChangingPercentageCompleteTime
    {
        set
        {
            percentageCompleteTime = value;
        }
        get
        {
            return percentageCompleteTime;
        }
    }

    public FirstPortal FirstPortal
    {
        set
        {
            firstPortal = value;
        }
        get
        {
            return firstPortal;
        }
    }

    private void Start()
    {
        cam = Camera.main;
        startFov = cam.fieldOfView;
        startCameraNear = cam.nearClipPlane;
    }

    public void GoThroughPortal(Portal portal)
    {
        // A FirstPortal on the portal installs its own timings before the lerp starts, since
        // FixedUpdate reads speed and percentageCompleteTime on every step.
        if (portal.gameObject.GetComponent<FirstPortal>())
        {
            portal.gameObject.GetComponent<FirstPortal>().ActiveFirstPortal();
        } 

        // The near clip plane is shrunk so geometry close to the camera isn't clipped while it
        // approaches the portal. It's restored from startCameraNear at the end of the return
        // phase.
        cam.nearClipPlane = 0.01f;
        PlayerController._instnace.canCatchPlayer = false;
        currentPortal = portal;
        CameraControll._instance.EnabledFPC(false);
        rayController.enabled = false;
        CursorController._instance.EnabledCursor(false);
        // The saved position is local, matching the local-space lerp in FixedUpdate, while the
        // rotation is in world space.
        savedPosition = cameraTransform.localPosition;
        savedRotation = cameraTransform.rotation;
        goDown = currentPortal.goDown;
        toDarkWorld = currentPortal.toDarkWorld;

        if (portal.onFloor)
        {
            // Parenting the portal to the player for a moment lets its localPosition be read in
            // player space as the camera target. It's unparented again right after.
            currentPortal.transform.SetParent(player.transform);
            int side = PortalSide(currentPortal.transform);

            // For portals on the player's right side, the camera's target is the center point
            // turned 180 degrees so the camera faces through.
            Quaternion centerRotation = currentPortal.centerPoint.rotation;
            if (side == -1)
            {
                centerRotation = Quaternion.Euler(0, 180, 0) * centerRotation;
            }

            SetTarget(currentPortal.transform.localPosition, centerRotation);

            currentPortal.transform.SetParent(null);
        }
        else
        {
            // Wall portals do the same with their center point, which is then handed back to the
            // portal.
            currentPortal.centerPoint.SetParent(player.transform);
            SetTarget(currentPortal.centerPoint.localPosition, currentPortal.centerPoint.rotation);
            currentPortal.centerPoint.SetParent(portal.transform);
        }

        fovTarget = 120;
        timeStartedLerping = Time.time;
        isLerping = true;
        CameraEffects._instance.StartBloom();
    }

    public int PortalSide(Transform currentPortalTransform)
    {
        // A negative local x puts the portal on the player's left and returns 1. Anything else,
        // including exactly 0, returns -1, which GoThroughPortal treats as the right side.
        if (player.InverseTransformPoint(currentPortalTransform.position).x < 0)
        {                        
            return 1;
        }
        else
        {            
            return -1;
        }
    }

    public void BackToPosition()
    {
        // revertion marks the second phase, so FixedUpdate restores input instead of switching
        // worlds again.
        revertion = true;
        SetTarget(savedPosition, savedRotation);
        fovTarget = startFov;
        timeStartedLerping = Time.time;
        CameraEffects._instance.EndBloom();
        isLerping = true;
    }

    private void FixedUpdate()
    {
        if (isLerping)
        {
            // With timeTakenDuringLerp at 1 the fraction is plain seconds, and each step lerps
            // from the current value by fraction / speed. With the defaults (speed 30, end at 4
            // s), the step is 0.1 at 3 s and about 0.13 at the last step.
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fovTarget, percentageComplete / speed);
            cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, targetPosition, percentageComplete / speed);
            cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, targetRotation, percentageComplete / speed);

            // When the phase reaches its end time, the return phase restores control, while the
            // entry phase switches worlds and starts the return at once.
            if (percentageComplete >= percentageCompleteTime)
            {
                isLerping = false;
                if (revertion)
                {
                    if(currentPortal.connectedPortal.activatedObject != null)
                    {
                        currentPortal.connectedPortal.activatedObject.SetActive(true);
                    }
                    if (currentPortal != null)
                    {
                        currentPortal.connectedPortal.ChangeVolume(1);
                    }
                    CameraControll._instance.EnabledFPC(true);
                    cam.nearClipPlane = startCameraNear;
                    rayController.enabled = true;
                    CursorController._instance.EnabledCursor(true);
                    revertion = false;
                    // A FirstPortal that set its own timings restores the previous values and
                    // removes itself once a full pass has finished.
                    if(firstPortal != null)
                    {
                        firstPortal.DestroyFirstPortal();
                        firstPortal = null;
                    }
                }
                else
                {
                    // The player jumps worlds while the camera is still at the portal, and
                    // BackToPosition then eases it back to its saved local pose.
                    GoToAnotherWorld();
                    BackToPosition();
                }
            }
        }
    }

    private void GoToAnotherWorld()
    {
        // Each asset group is optional, and the old group is unloaded before the new one loads.
        if(currentPortal.unloadedAssets != null)
        {
            currentPortal.unloadedAssets.Unload();
        }
        
        if(currentPortal.loadedAssets != null)
        {
            currentPortal.loadedAssets.Load();
        }

        // Catching is allowed again after GoThroughPortal blocked it for the entry phase.
        PlayerController._instnace.canCatchPlayer = true;

        float zPos = player.transform.position.z;
        float yPos = player.transform.position.y;
        RenderSettings.ambientLight = currentPortal.ambientColor;

        // Only y and z change and x is kept: a player at (2, 1, 10) going up lands at (2, 1001,
        // 5010).
        if (!goDown)
        {            
            player.transform.position = new Vector3(player.transform.position.x, yPos + y, zPos + z);
        }
        else
        {
            player.transform.position = new Vector3(player.transform.position.x, yPos - y, zPos - z);
        }

        if (toDarkWorld)
        {
            MusicBox._instance.ChangeToDarkWorldMusic();
        }
        else
        {
            MusicBox._instance.ChangeToNormalWorldMusic();
        }

        MusicBox._instance.TurnUp();
    }

    private void SetTarget(Vector3 pos, Quaternion rot)
    {
        targetPosition = pos;
        targetRotation = rot;
    }
}
