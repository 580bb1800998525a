/*
 * Marks the mask as restricted while an object tagged Player is inside this trigger, so ToggleMask
 * shows a tip instead of acting.
 */
using UnityEngine;

public class RestrictedMaskArea : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Restrict(true);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            Restrict(false);
        }
    }
    void Restrict(bool restrict)
    {
        if (EyeMaskController._instance)
        {
            EyeMaskController._instance.restrict = restrict;
        }
    }
}
