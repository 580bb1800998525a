/*
 * While the player is inside the trigger, counts the time that target is on screen, in front of
 * the camera and not blocked. At eventTime, the animator is enabled and this component is removed.
 */
using UnityEngine;

public class ImpaledStatueEvent : MonoBehaviour
{
    public Animator animator;
    public Transform target;

    public float timeInTrigger = 0;

    public float eventTime = 3f;

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            var targetPos = target.position;
            var screenPos = Camera.main.WorldToScreenPoint(targetPos);

            if (screenPos.x > 0f && screenPos.x < Camera.main.pixelWidth && screenPos.y > 0f && screenPos.y < Camera.main.pixelHeight && screenPos.z > 0f && !Physics.Linecast(targetPos, Camera.main.transform.position))
            {
                // The count is not reset when the target leaves view, so separate glances add up.
                timeInTrigger += Time.deltaTime;

                if (timeInTrigger >= eventTime)
                {
                    animator.enabled = true;
                    Destroy(this);
                }
            }
        }
    }
}
