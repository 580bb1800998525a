/*
 * Tells the watcher to stop following the player whenever a Player-tagged collider enters.
 */
using UnityEngine;

public class FollowerStoper : MonoBehaviour
{
    public MomoWatcher momoWatcher;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            momoWatcher.StopFollowingPlayer(true);
        }
    }
}
