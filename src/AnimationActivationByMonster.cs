/*
 * Plays one animator trigger the first time a collider tagged with colliderTriggerName enters,
 * choosing the open or the close parameter by the open flag; entries after that do nothing.
 */
using UnityEngine;

public class AnimationActivationByMonster : MonoBehaviour
{
    public Animator animator;
    public bool open;
    /// <summary>
    /// Set after the first matching entry and never cleared, so the animation fires at most once
    /// per component.
    /// </summary>
    bool triggerBlocked = false;
    public string colliderTriggerName = "Monster";

    [Header("Animator Params")]

    public string openParamName = "Open";
    public string closeParamName = "Close";

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == colliderTriggerName)
        {
            if (!triggerBlocked)
            {
                if (open)
                {
                    animator.SetTrigger(openParamName);
                }
                else
                {
                    animator.SetTrigger(closeParamName);
                }

                triggerBlocked = true;
            }
        }
    }
}
