/*
 * A Player-tagged collider entering this trigger makes the monsters controller stop all following.
 */
using UnityEngine;

public class EattersStopper : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            MonstersController._instance.StopFollowingByAllMonsters();
        }
    }
}
