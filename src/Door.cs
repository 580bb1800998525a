/*
 * Animates a door handle. HitDoor first lets an attached LockedDoor react. HandleDown turns the
 * handle to the pressed angle with the press sound, and HandleUp turns it back to the rest angle
 * with the release sound. Each call sets a target rotation, and FixedUpdate eases the handle
 * toward it for about half a second.
 */
using UnityEngine;

public class Door : MonoBehaviour {

    [Header("Handle")]
    public GameObject handle;

    /// <summary>
    /// Selects which local Euler axis the handle turns about.
    /// </summary>
    public enum HandleDirection  {x, y, z};
    public HandleDirection handleDir = HandleDirection.x;

    /// <summary>
    /// x is the rest angle used by HandleUp and y is the pressed angle used by HandleDown, both in
    /// degrees.
    /// </summary>
    public Vector2 handleAngle = new Vector2(90,45);
    public float maxDragDistance = 7;
    float timeTakenDuringLerp = 70;

    Quaternion targetRot;
    int multipier = 1;
    float timeStartedLerping;
    bool handleMoving;

    private AudioSource handleUpSound;
    private AudioSource handleDownSound;

    void Start () {

        if (handle != null)
        {
            targetRot = handle.transform.localRotation;
            // Child 0 holds the press sound and child 1 the release sound, read only when both are
            // there.
            if (transform.childCount > 1)
            {

                handleDownSound = transform.GetChild(0).GetComponent<AudioSource>();
                handleUpSound = transform.GetChild(1).GetComponent<AudioSource>();
            }
        }
    }



    public void HitDoor() {
        // The lock's HitDoor runs before the handle animation, and the handle moves whether or not
        // the door stays locked.
        if (GetComponent<LockedDoor>() == null)
        {
            HandleDown();
        }
        else {
            GetComponent<LockedDoor>().HitDoor();
            HandleDown();
        }
    }

    public void HandleDown() {
        if (handle != null)
        {
            if (handleDownSound!=null)
            {
                handleDownSound.Play();
            }
            // Stopping the opposite sound keeps press and release from overlapping.
            if (handleUpSound != null)
            {
                handleUpSound.Stop();

            }

            timeStartedLerping = Time.time;
            Vector3 temp;
            // Only the chosen axis is overwritten below, so the other two keep their current
            // values.
            temp = new Vector3(handle.transform.localEulerAngles.x, handle.transform.localEulerAngles.y, handle.transform.localEulerAngles.z);
            if (handleDir == HandleDirection.x)
            {
                temp.x = handleAngle.y;
            }
            else if (handleDir == HandleDirection.y)
            {
                temp.y = handleAngle.y;
            }
            else if (handleDir == HandleDirection.z)
            {
                temp.z = handleAngle.y;
            }

            targetRot = Quaternion.Euler(temp);

            handleMoving = true;

        }
    }

    public void HandleUp() {
        if (handle != null)
        {
            if (handleUpSound!=null)
            {
                handleUpSound.Play();
            }

            if (handleDownSound != null)
            {
                handleDownSound.Stop();

            }
            timeStartedLerping = Time.time;
            Vector3 temp;
            temp = new Vector3(handle.transform.localEulerAngles.x, handle.transform.localEulerAngles.y, handle.transform.localEulerAngles.z);
            if (handleDir == HandleDirection.x)
            {
                temp.x = handleAngle.x;
            }
            else if (handleDir == HandleDirection.y)
            {
                temp.y = handleAngle.x;
            }
            else if (handleDir == HandleDirection.z)
            {
                temp.z = handleAngle.x;
            }

                targetRot = Quaternion.Euler(temp);

            handleMoving = true;


        }
    }

    private void FixedUpdate()
    {

            if (handleMoving)
            {
                float timeSinceStarted = Time.time - timeStartedLerping;
                // With timeTakenDuringLerp at 70, the lerp factor is elapsed seconds × 120/70,
                // about 1.71 per second. Movement stops at 0.008 × 70 = 0.56 s, when the factor is
                // about 0.96, so by then each step covers nearly all of the remaining angle.
                float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
                handle.transform.localRotation = Quaternion.Lerp(handle.transform.localRotation, targetRot, percentageComplete * 120);
        
                if (percentageComplete >= 0.008f)
                {
                    handleMoving = false;
                }
            }
    }
}
