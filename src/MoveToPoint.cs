/*
 * After MoveToTarget is called, it eases animationModelTransform each frame toward
 * targetPosition's x and z, keeping its own height. The blend factor is 0.0009 times the seconds
 * since the call, so after 10 seconds each frame covers 0.9% of the remaining gap.
 */
using UnityEngine;

public class MoveToPoint : MonoBehaviour
{
    public Transform animationModelTransform;
    public Transform targetPosition;

    float timeStartedLerping_MoveToTarget;

    private bool moveToTargetPosition;

    private void Update()
    {
        if (moveToTargetPosition)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_MoveToTarget;

            float percentageComplete = timeSinceStarted;

            animationModelTransform.transform.position = Vector3.Lerp(animationModelTransform.transform.position, new Vector3(targetPosition.position.x, animationModelTransform.position.y, targetPosition.position.z), percentageComplete * 0.0009f);
        }
    }

    public void MoveToTarget()
    {
        timeStartedLerping_MoveToTarget = Time.time;

        moveToTargetPosition = true;
    }
}
