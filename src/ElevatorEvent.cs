/*
 * The elevator's Close trigger fires only on the first entry of a collider tagged Player. On every
 * exit of such a collider, the player transform is detached from its parent.
 */
using UnityEngine;

public class ElevatorEvent : MonoBehaviour
{
    public Animator elevatorAnimator;
    public Transform player;
    private bool used;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !used)
        {
            elevatorAnimator.SetTrigger("Close");
            used = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            player.SetParent(null);
        }
    }
}
