/*
 * Turns a head bone toward the player in LateUpdate, after animation has posed it, keeping only
 * the turn about the vertical axis. The yaw is clamped to fixed ranges or to headRestrictions_1,
 * with slower easing while clamped. With applyTransformRot set, the bone copies transformRot's
 * world angles instead.
 */
using UnityEngine;

public class HeadBoneController : MonoBehaviour
{
    public Transform player;

    public float rotX = 90, rotY, rotZ = 180;

    Quaternion rot = Quaternion.identity;

    float timeTakenDuringLerp = 1f;

    public Vector2 headRestrictions_1 = new Vector2(0, 80), headRestrictions_2 = new Vector2(0, 80);

    public bool turnHead=true;

    float speed=15;

    /// <summary>
    /// Scales the look direction; -1 makes the head face away from the player.
    /// </summary>
    public float revert = 1;

    public bool single = true;

    public bool applyTransformRot;
    public Transform transformRot;
    /// <summary>
    /// Both are true while the yaw is free; one goes false while clamped on a side, so the speed
    /// switch runs only as the clamp starts.
    /// </summary>
    bool leftSide = true, rightSide = true;

    float timeStartedLerping_Transform;

    void LateUpdate()
    {
        if (!applyTransformRot)
        {
           

            // The easing factor is the time since the last timer reset times speed; branches that
            // reset the timer every frame keep it near one frame's worth, about 0.25 at 60 fps and
            // speed 15.
            float timeSinceStarted = Time.time - timeStartedLerping_Transform;
            float percentageComplete = timeSinceStarted  / timeTakenDuringLerp;

            Vector3 targetDir = player.position - transform.position;
            Quaternion lookRotation = Quaternion.LookRotation(targetDir * revert);

            // Zeroing x and z below leaves the quaternion's y and w, a pure turn about the
            // vertical axis once Lerp normalises it.
            rot = lookRotation * Quaternion.Euler(rotX, rotY, rotZ);


            //null x and z
            rot.x = 0;
            rot.z = 0;

            //limit head turning
            if (!single)
            {
                // Fixed limits: a yaw of 0 to 80 or 270 to 360 is free, 80 to 160 clamps to 80,
                // and 160 to 270 clamps to 270; a yaw of 120 eases toward 80 at speed 3.
                if (rot.eulerAngles.y >= 0 && rot.eulerAngles.y < 80 ||
                   rot.eulerAngles.y > 270 && rot.eulerAngles.y <= 360)
                {
                    if (!leftSide || !rightSide)
                    {
                        leftSide = true;
                        rightSide = true;
                        speed = 15;
                    }
                }
                else if (rot.eulerAngles.y >= 80 && rot.eulerAngles.y < 160)
                {
                    if (leftSide)
                    {
                        leftSide = false;
                        rightSide = true;
                        speed = 3;
                    }

                    timeStartedLerping_Transform = Time.time;
                    rot.eulerAngles = new Vector3(0, 80, 0);
                }
                else if (rot.eulerAngles.y >= 160 && rot.eulerAngles.y <= 270)
                {
                    if (rightSide)
                    {
                        leftSide = true;
                        rightSide = false;
                        speed = 3;
                    }

                    timeStartedLerping_Transform = Time.time;
                    rot.eulerAngles = new Vector3(0, 270, 0);
                }
            }
            else
            {

                // Here the yaw is free inside headRestrictions_1, clamped to y at or past y and to
                // x below x; with the default (0, 80) a yaw of 200 eases toward 80.
                if (rot.eulerAngles.y >= headRestrictions_1.x && rot.eulerAngles.y < headRestrictions_1.y)
                {
                    if (!leftSide || !rightSide)
                    {
                        leftSide = true;
                        rightSide = true;
                        turnHead = true;
                        speed = 15;
                    }

                    timeStartedLerping_Transform = Time.time;
                }
                else if (rot.eulerAngles.y >= headRestrictions_1.y)
                {
                    if (leftSide)
                    {
                        leftSide = false;
                        rightSide = true;
                        speed = 3;
                    }

                    timeStartedLerping_Transform = Time.time;
                    rot.eulerAngles = new Vector3(0, headRestrictions_1.y, 0);
                }
                else if (rot.eulerAngles.y < headRestrictions_1.x)
                {
                    if (rightSide)
                    {
                        leftSide = true;
                        rightSide = false;
                        speed = 3;
                    }

                    timeStartedLerping_Transform = Time.time;
                    rot.eulerAngles = new Vector3(0, headRestrictions_1.x, 0);
                }


            }

            if (turnHead)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, rot, percentageComplete * speed);
            }
        }
        else
        {
            transform.eulerAngles = transformRot.eulerAngles;
        }
    }
}
