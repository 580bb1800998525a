/*
 * When an object tagged Player enters this trigger, it damages the assigned PlayerController, or
 * kills it outright when instantDeath is set, passing this object's transform either way.
 */
using UnityEngine;

public class AttackPlayer : MonoBehaviour
{
    public PlayerController playerController;
    public int damage;
    public bool instantDeath;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (!instantDeath)
            {
                playerController.TakeDamage(gameObject.transform, damage);
            }
            else
            {
                playerController.Death(gameObject.transform);
            }
        }
    }
}
