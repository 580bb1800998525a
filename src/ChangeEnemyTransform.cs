/*
 * When a Player-tagged collider enters, the enemy is detached from any parent, snapped to
 * centerPoint's position and rotation, sent the SetIdle trigger, and barred from changing
 * animation or route point.
 */
using UnityEngine;

public class ChangeEnemyTransform : MonoBehaviour
{
    public Transform centerPoint;
    public Transform enemyTransform;
    public MomoWatcher watcher;
    public MomoAI momoAI;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            ChangeEnemy();
        }
    }

    void ChangeEnemy()
    {
        if(enemyTransform.parent != null)
        enemyTransform.SetParent(null);

        enemyTransform.position = centerPoint.position;
        enemyTransform.rotation = centerPoint.rotation;

        momoAI.animator.SetTrigger("SetIdle");
        momoAI.canChangeAnimation = false;
        momoAI.canChangeRoutePoint = false;
    }
}
