/*
 * When the player enters the trigger, StartMomos runs 2 s later and calls EndEat2 on every eater,
 * and 2 s after that ActiveMomos sets up each eater and moves its target to a point. targets is
 * indexed in step with momosEattersAI, so it needs at least as many entries. Each Player entry
 * schedules its own run, so entering again repeats the sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class MomosElevatorEvent : MonoBehaviour
{
    public List<Transform> targets = new List<Transform>();
    public List<MomoEatterAI> momosEattersAI = new List<MomoEatterAI>();

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            Invoke("StartMomos", 2f);
        }
    }

    private void StartMomos()
    {
        foreach(MomoEatterAI momosEatter in momosEattersAI)
        {
            momosEatter.EndEat2();
        }

        Invoke("ActiveMomos", 2f);
    }

    private void ActiveMomos()
    {
        int i = 0;
        foreach(MomoEatterAI momosEatter in momosEattersAI)
        {
            momosEatter.elevatorEventAction = momosEatter.SetIdle;
            momosEatter.FollowPlayer();
            momosEatter.StopFollowing();
            momosEatter.momoWatcherEatter.canCatchPlayer = false;
            momosEatter.target.position = targets[i].position;
            momosEatter.SetRun2();
            i++;
        }
    }
}
