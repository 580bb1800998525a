/*
 * Keeps Application.targetFrameRate at target on every frame while targeting is allowed; turning
 * targeting off sets -1, the platform default.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
    public int target = 60;
    bool canTargeting = true;

    public void SetTargetFrameRate(int target)
    {
        // The new value is applied on the next Update, and only if targeting is on.
        this.target = target;
    }

    public void SetCanTargeting(bool canTargeting)
    {
        this.canTargeting = canTargeting;

        if (!canTargeting)
            Application.targetFrameRate = -1;
    }

    void Update()
    {
        if (target != Application.targetFrameRate && canTargeting)
            Application.targetFrameRate = target;
    }
}
