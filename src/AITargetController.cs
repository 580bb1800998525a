/*
 * Moves this object through the positions in transformPoints, one step each time a collider named
 * "Monster" enters its trigger, and wraps back to the first point after the last. ResetPosition
 * returns it to its parent's origin, and canChangeTransform gates both.
 */
using UnityEngine;

public class AITargetController : MonoBehaviour
{
    public Transform[] transformPoints;
    public int triggerEnterCount = 1;
    public bool canChangeTransform = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Monster")
        {
            if (canChangeTransform)
            {
                EnterNextTargetPos();
            }
        }
    }

    public void EnterNextTargetPos()
    {
        // The count starts at 1, so the first move goes to the second point. With three points the
        // order is 1, 2, 0, 1.
        transform.position = transformPoints[triggerEnterCount].position;
        triggerEnterCount++;

        if (triggerEnterCount == transformPoints.Length)
        {
            triggerEnterCount = 0;
        }
    }

    public void ResetPosition()
    {
        if (canChangeTransform)
        {
            transform.localPosition = Vector3.zero;
        }
    }
}
