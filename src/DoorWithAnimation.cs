/*
 * Hitting the door disables its collider and turns on the animator, if one is assigned.
 */
using UnityEngine;

public class DoorWithAnimation : MonoBehaviour {
    public Animator doorAnimator;

    public void HitDoor() {
        GetComponent<Collider>().enabled = false;
        if (doorAnimator != null)
        {
            doorAnimator.enabled = true;

        }
    }
}
