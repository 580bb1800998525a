/*
 * When a Monster-tagged collider enters, each assigned watcher or eater stops catching and
 * following the player, and CanCatchPlayer restores catching two seconds later.
 */
using UnityEngine;

public class MonsterDeactivator : MonoBehaviour {

    public MomoWatcher momoWatcher;
    public MomoWatcherEatter momoEatter;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Monster")
        {
            if (momoWatcher != null)
            {
                momoWatcher.canCatchPlayer = false;
                Invoke("CanCatchPlayer", 2);
                momoWatcher.StopFollowingPlayer(false);
            }

            if(momoEatter != null){
                momoEatter.canCatchPlayer = false;
                // With both assigned, two delayed calls run, and each restores both, so the second
                // only repeats the first.
                Invoke("CanCatchPlayer",2);
                momoEatter.StopFollowingPlayer();
            }
        }
    }

    void CanCatchPlayer()
    {
        if(momoWatcher != null)
            momoWatcher.canCatchPlayer = true;

        if(momoEatter != null)
            momoEatter.canCatchPlayer = true;
    }
}
