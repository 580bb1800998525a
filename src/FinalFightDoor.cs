/*
 * Once a Monster-tagged collider has entered, each frame checks whether both the player and the
 * monster lie below the doors in the doors' local space. When they do, it closes the door and
 * removes this component.
 */
using UnityEngine;

public class FinalFightDoor : MonoBehaviour
{
    public Transform player;
    public Transform doors;
    public Transform monster;

    public Animator doorAnimator;

    bool checkingPlayerDistance = false;
    bool triggerLock = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Monster")
        {
            if (!triggerLock)
            {
                checkingPlayerDistance = true;
                triggerLock = true;
            }
        }
    }

    void Update()
    {
        if (checkingPlayerDistance)
        {
            Vector3 relativePosition = doors.transform.InverseTransformPoint(player.position);
            Vector3 relativeMonsterPosition = doors.transform.InverseTransformPoint(monster.position);
            // A small margin below the local origin; the player and the monster must both pass it
            // in the same frame.
            if (relativePosition.y < -0.05f && relativeMonsterPosition.y < -0.05f)
            {
                doorAnimator.SetTrigger("Close");
                Destroy(this);
            }
        }
    }
}
