using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    public Transform player;
    public float speed = 90;

    void Update()
    {
        // The aim point is one unit below the player; LookRotation of the reversed vector makes
        // the object's back face them.
        Vector3 relativePos = (player.position - new Vector3(0f, 1f, 0f)) - transform.position;
        Quaternion rotation = Quaternion.LookRotation(-relativePos);     

        // speed is in degrees per second, so the turn is smooth at any frame rate.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * speed);
    }
}
