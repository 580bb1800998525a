/*
 * Runs a two-step animator event after the player enters the trigger. Each frame it checks whether
 * the current target point is on screen, in front of the camera and not hidden behind a collider.
 * The first sighting enables the animator and switches to the second point. The second sighting
 * fires the Close trigger and removes the component.
 */
using UnityEngine;

public class ColumnGuyEvent : MonoBehaviour
{
    [Header("Targets")]
    public Transform targetPosition_1;
    public Transform targetPosition_2;

    public Animator animator;

    public Transform target;
    public bool raycasting;

    public bool triggerLocker;

    public bool first = true;

    private void Update() {

        if (raycasting && target != null) {


            Vector3 p = target.position;

            Vector3 vp = Camera.main.WorldToScreenPoint(p);

            // A positive z means the point lies in front of the camera rather than behind it.
            if ((vp.x > 0) && (vp.x < Camera.main.pixelWidth) && (vp.y > 0) && (vp.y < Camera.main.pixelHeight) && (vp.z > 0))
            {

                // Linecast is true when any collider lies between the point and the camera, so the
                // events fire only on a clear line of sight.
                if (!Physics.Linecast(p, Camera.main.transform.position))
                {
                    
                        if (first)
                        {
                            SetFirstEvent();
                        }
                        else
                        {
                            SetSecondEvent();

                        }

                    
                }
            }

        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag=="Player" && !triggerLocker)
        {
            target = targetPosition_1;

            raycasting = true;
            triggerLocker = true;

        }
    }

    void SetFirstEvent() {
        animator.enabled = true;

        first = false;

        target = targetPosition_2;
    }

    void SetSecondEvent() {
        animator.SetTrigger("Close");

        Destroy(this);

    }
}
