/*
 * Senses the player for the MomoEatterAI on this object's root, and Start registers this component
 * with that AI. Each frame it measures the distance to the player, and hearing bands decide
 * whether to cast a ray; a ray that hits the Player starts FollowPlayer once per entry into range.
 * While the AI is following, it switches between attack and run with a 2-unit gap.
 * StopFollowingPlayer sets the AI idle and clears canCatchPlayer, and nothing in this class sets
 * that flag back to true.
 */
using SmartFPController;
using UnityEngine;

public class MomoWatcherEatter : MonoBehaviour
{
    [Header("Player")]
    public Transform playerTransform;
    private CharacterController characterController;

    private float distance;
    /// <summary>
    /// This latch makes FollowPlayer run once per sighting; it clears only when a ray misses the
    /// player.
    /// </summary>
    private bool targetInRange;
    private bool attacking;

    public LayerMask targetMask;
    private MomoEatterAI momoEatterAI;

    private Vector3 targetPos;
    private RaycastHit hit;

    [Header("Distances")]
    private float toCloserDistance = 9;
    private float hearWalkDistance = 10;
    private float hearRunDistance = 12;
    private float attackDistance = 5;
    [HideInInspector]
    public bool canCatchPlayer = true;

    private void Start()
    {
        characterController = playerTransform.GetComponent<CharacterController>();
        momoEatterAI = transform.root.GetComponent<MomoEatterAI>();
        // set momo scrpit to ai
        momoEatterAI.momoWatcherEatter = this;
    }

    private void Update()
    {
        distance = Vector3.Distance(playerTransform.position, transform.position);

        if (momoEatterAI.isFollowingPlayer)
        {
            CountAttackDistance();
        }
        
        CountCatchDistance();
        
    }
    
    #region Counts

    // count hearing 
    private void CountCatchDistance()
    {
        // The ray is always cast within 9, cast beyond 9 and up to 10 only when the player moves
        // upright, and cast beyond 10 and up to 12 only when running; beyond 12 nothing is cast
        // and targetInRange keeps its value.
        if (distance <= toCloserDistance)
        {
            Raycasting();
        }
        else if (distance > toCloserDistance && distance <= hearWalkDistance)
        {
            if (FirstPersonController.isMoving && !FirstPersonController.isCrouched)
            {
                Raycasting();
            }

        }
        else if (distance > hearWalkDistance && distance <= hearRunDistance)
        {
            if (FirstPersonController.isRunning)
            {
                Raycasting();
            }
        }

    }

    // count attack part
    private void CountAttackDistance()
    {
        // Example: attack begins below 5, with SetAttack told whether the player is crouched, and
        // run resumes only at 7 or more, so between 5 and 7 the current mode holds.
        if (distance < attackDistance)
        {
            momoEatterAI.SetAttack(FirstPersonController.isCrouched);
            attacking = true;
        }
        else if (distance >= attackDistance + 2f && attacking)
        {
            // back top run
            momoEatterAI.SetRun();
            attacking = false;
        }
    }

    #endregion


    // raycast for see
    private void Raycasting()
    {
        targetPos = characterController.bounds.center;
        Physics.Raycast(transform.position, targetPos - transform.position, out hit, Mathf.Infinity, targetMask);

        if (hit.collider != null)
        {
            if (hit.collider.tag == "Player")
            {
                // Both the player-wide flag and this watcher's own catch flag must allow the
                // chase; if the target is already in range, the call is skipped.
                if (!targetInRange && PlayerController._instnace.canCatchPlayer && canCatchPlayer)
                {
                    momoEatterAI.FollowPlayer();
                    targetInRange = true;
                }
            }
            else
            {
                TargetOutOfReach();
            }
        }
        else
        {
            TargetOutOfReach();
        }

    }

    // return to "wondering" part
    private void TargetOutOfReach()
    {
        if (targetInRange)
        {
            targetInRange = false;
        }
    }

    // stop follow player
    public void StopFollowingPlayer()
    {
        canCatchPlayer = false;
        momoEatterAI.SetIdle();
        canCatchPlayer = false;
    }
}
