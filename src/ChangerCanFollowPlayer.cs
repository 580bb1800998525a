/*
 * On the first Monster-tagged entry, it can switch the watcher and the AI into a slower state with
 * a shorter attack distance. The lock is set even when canStopFollowingPlayer is false, so a
 * disabled instance never applies anything later.
 */
using UnityEngine;

public class ChangerCanFollowPlayer : MonoBehaviour
{
    public MomoWatcher momoWatcher;
    public MomoAI momoAI;
    public bool canStopFollowingPlayer;
    bool triggerLocked;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Monster")
        {
            if (!triggerLocked)
            {
                if (canStopFollowingPlayer)
                {
                    momoWatcher.canStopFollowingPlayer = canStopFollowingPlayer;

                    momoAI.ResetTriggers();
                    momoAI.animator.SetTrigger("SetOther");
                    momoAI.speed = 2f;
                    momoWatcher.getAttackDistance = 6f;
                }

                triggerLocked = true;
            }
        }
    }
}
