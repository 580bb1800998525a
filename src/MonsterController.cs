/*
 * Patrols a mine-bot monster between checkpoints until it sees the player, then chases and attacks
 * at close range. Update first tests whether targetPoint is inside myCamera's view with the player
 * within 30 units; once both hold, the path target is parented to the player and searching stops.
 * After that, crossing a 3-unit distance switches between attack and run, and while attacking the
 * monster turns toward the player.
 */
using Pathfinding.Examples;
using UnityEngine;

public class MonsterController : MonoBehaviour
{
    private bool attacking;
    private int currentCheckpoint;

    [Header("Monster")]
    public MonsterCheckpoint[] checkPoints;
    public Camera myCamera;
    public Animator myAnimator;
    public MineBotAI mineBotAi;

    [Header("Target")]
    public Transform targetPoint;
    public Transform player;

    private bool searchPlayer = true;

    private float timeTakenDuringLerp = 5f;
    private float timeStartedLerping;

    private void Start()
    {
        SetWalk();
        ChangeCheckpoint();
    }

    private void Update()
    {
        if (searchPlayer)
        {
            Vector3 screenPoint = myCamera.WorldToViewportPoint(targetPoint.position);
            // A viewport z above 0 means in front of the camera; x and y must lie strictly between
            // 0 and 1.
            bool onScreen = screenPoint.z > 0f && screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;

            if (onScreen )
            {
                if (Vector3.Distance(transform.position, player.position) < 30)
                {
                    FollowTarget();
                    // Nothing in this class sets searchPlayer back to true, so ChangeCheckpoint no
                    // longer moves the target.
                    searchPlayer = false;
                }
            }

        }
        else
        {
            float distance = Vector3.Distance(transform.position, player.position);
            // At exactly 3 units neither branch fires, and the current state is kept.
            if (distance < 3 && attacking == false)
            {
                attacking = true;
                SetAttack();
            }
            if (distance > 3 && attacking == true)
            {
                attacking = false;
                SetRun();
            }

            if (attacking)
            {
                float timeSinceStarted = Time.time - timeStartedLerping;
                // The lerp factor is elapsed seconds since timeStartedLerping divided by 5;
                // Quaternion.Lerp clamps it, so from 1 on the monster faces the player outright
                // each frame.
                float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
                Vector3 direction = player.transform.position - transform.position;

                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), percentageComplete);
            }
        }
    }

    private void FollowTarget()
    {
        SetTargetToPlayer();
        SetRun();
    }

    private void SetTargetToPlayer()
    {
        mineBotAi.target.SetParent(player);
        // A zero local offset keeps the path target on the player as it moves.
        mineBotAi.target.localPosition = new Vector3(0, 0, 0);
    }

    private void SetWalk()
    {
        mineBotAi.speed = 1.5f;
        myAnimator.speed = 1f;

        // Exactly one of the three animator bools is true after each of these setters.
        myAnimator.SetBool("walk", true);
        myAnimator.SetBool("run", false);
        myAnimator.SetBool("attack", false);
    }

    private void SetRun()
    {
        mineBotAi.speed = 6f;
        myAnimator.speed = 3.3f;

        myAnimator.SetBool("walk", false);
        myAnimator.SetBool("run", true);
        myAnimator.SetBool("attack", false);
    }

    private void SetAttack()
    {
        mineBotAi.speed = 0;
        myAnimator.speed = 1f;

        myAnimator.SetBool("walk", false);
        myAnimator.SetBool("run", false);
        myAnimator.SetBool("attack", true);
    }

    public void ChangeCheckpoint()
    {
        // Patrols only while searching; the chase keeps the target on the player.
        if (searchPlayer && checkPoints.Length != 0)
        {
            mineBotAi.target.position = checkPoints[currentCheckpoint].transform.position;
            // With three checkpoints the order is 0, 1, 2, 0.
            currentCheckpoint = (currentCheckpoint + 1) % checkPoints.Length;
        }
    }
}
