/*
 * Damages a Player-tagged collider entering this trigger, passing this transform and the damage
 * amount.
 */
using UnityEngine;

public class MonsterWeapon : MonoBehaviour
{

    public int damage = 1;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerController._instnace.TakeDamage(gameObject.transform, damage);
        }
    }
}
