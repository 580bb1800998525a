/*
 * Scripted sequence run by timed Invoke calls. After 10 s the player and the animation body slide
 * toward the displacement point on the horizontal plane. After 51 s camera control is taken from
 * cadrsController and the camera turns to a yaw of 270 degrees. Three seconds later the movement
 * and turning stop. FixedUpdate does the easing while the flags set by the invoked methods are on.
 */
using UnityEngine;

public class CribEvent : MonoBehaviour
{

    private bool moveToTargetPosition = false;
    private bool followHead = false;

    private float timeStartedLerping_MoveToTarget;
    private float timeStartedLerping_RotateCamera2;

    public Transform playerTransform;
    public Transform animationBody;

    public Transform displaycmentPonint;
    public Transform playerCameraTransform;

    public Animator animator;

    Quaternion targetQ;

    public CadrsController cadrsController;
    // Start is called before the first frame update
    void Start()
    {
        Invoke("ChangePosition", 10f);

        Invoke("EndCameraRotation", 51f);
    }

    /// <summary>
    /// Cancels the pending sequence steps so they do not fire while the object is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (IsInvoking("ChangePosition"))
        {
            CancelInvoke("ChangePosition");
        }
        if (IsInvoking("EndCameraRotation"))
        {
            CancelInvoke("EndCameraRotation");

        }
    }

    private void FixedUpdate()
    {
        if (moveToTargetPosition)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_MoveToTarget;
            // This value is seconds since the move began, not a 0 to 1 fraction: the lerp factor
            // grows by 0.002 per second, e.g. 5 s gives 0.01 of the remaining distance per step,
            // and the flag clears after 13 s.
            float percentageComplete = timeSinceStarted;

            playerTransform.transform.position = Vector3.Lerp(playerTransform.transform.position, new Vector3(displaycmentPonint.position.x, playerTransform.position.y, displaycmentPonint.position.z), percentageComplete * 0.002f);
            // The body is lerped from the player's already-moved position, so it lands one step
            // ahead of the player on the same path.
            animationBody.transform.position = Vector3.Lerp(playerTransform.transform.position, new Vector3(displaycmentPonint.position.x, playerTransform.position.y, displaycmentPonint.position.z), percentageComplete * 0.002f);
            if (percentageComplete > 13)
            {
                moveToTargetPosition = false;

            }
        }
        
        // From EndCameraRotation until StopMoving the camera turns toward targetQ.
        if(followHead)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_RotateCamera2;
            float percentageComplete = timeSinceStarted;

            // The factor grows by 0.04 per second, e.g. 0.12 per step after 3 s, until StopMoving
            // clears followHead.
            playerCameraTransform.transform.rotation = Quaternion.Lerp(playerCameraTransform.transform.rotation, targetQ, percentageComplete * 0.04f);



        }
    }

    public void EndCameraRotation() {
        cadrsController.transformingCamera = false;
        timeStartedLerping_RotateCamera2 = Time.time;

        Quaternion q = Quaternion.identity;
        q.eulerAngles = new Vector3(0, 270, 0);
        targetQ = q;
        followHead = true;

        Invoke("StopMoving", 3f);

    }

    void StopMoving() {
        // The two controller calls run around the flag resets.
        SmartFPController.FirstPersonController.instance.TMP2();

        moveToTargetPosition = false;
        followHead = false;

        SmartFPController.FirstPersonController.instance.TMP();




    }
    void ChangePosition()
    {
        timeStartedLerping_MoveToTarget = Time.time;
        moveToTargetPosition = true;
    }
}
