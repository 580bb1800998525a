/*
 * Decides each frame whether momoAI chases the player. It combines sight, which is a raycast to
 * the centre of the player's CharacterController counted only inside the view cone, with hearing
 * by distance bands that depend on crouching and running. Once following, it switches momoAI
 * between attack and run with a distance gap, triggers one jump check near jumpDistance, and gives
 * up after stopFollowingTime seconds without contact. Outside goingAwayMomos mode, the chase is
 * also gated by PlayerController's canCatchPlayer flag and by how far the player stands above
 * root.
 */
using SmartFPController;
using UnityEngine;

public class MomoWatcher : MonoBehaviour
{
    // player
    public Transform target;

    // android momoAI
    public MomoAI momoAI;

    private CharacterController characterController;

    private Vector3 targetPos;
    public LayerMask targetMask;
    private RaycastHit hit;

    [HideInInspector]
    public bool hittingPlayer;
    public bool isFollowingPlayer;

    private bool attacking;

    [HideInInspector]
    public bool jumpLock;

    public float distance;
    public float notSeePlayerTimer;

    public float viewAngle = 150f;
    [Header("Distances")]
    public float toCloseDistance = 5f;
    public float hearWalkDistance = 10f;
    public float hearRunDistance = 15f;
    public float getAttackDistance = 7f;
    public float jumpDistance = 10f;
    public bool canCatchPlayer = true;

    [Header("Times")]
    public float stopFollowingTime = 5f;

    [HideInInspector]
    public bool canStopFollowingPlayer = true;

    public bool countDistanceY;

    /// <summary>
    /// stopOnce and getOnce latch the vertical check so that each branch runs once per crossing;
    /// getOnce starts false, so the restore branch also runs on the first frame the player is not
    /// too high.
    /// </summary>
    private bool stopOnce;
    private bool getOnce;
    /// <summary>
    /// catchPlayer mirrors PlayerController's canCatchPlayer, so Update reacts only to changes: a
    /// rise unmutes the Momo and allows catching, and a fall stops the chase, mutes it and blocks
    /// catching.
    /// </summary>
    private bool catchPlayer;

    public Transform root;
    public bool goingAwayMomos;

    private void Start()
    {
        characterController = target.GetComponent<CharacterController>();
    }

    private void Update()
    {
        // if we want go away momos, dont do it globaly
        if (!goingAwayMomos)
        {
            // count distance myltyplayer floor
            if (countDistanceY)
            {
                // Example: with root at y 0 and the player at y 12, the gap of 12 is over 10, so
                // the Momo stops and its animation and route changes freeze until the gap drops
                // back to 10 or less.
                Vector3 _playerPos = target.position;

                // count distance in the y axis and then disable momos
                if (_playerPos.y - root.position.y > 10f)
                {
                    if (!stopOnce)
                    {
                        StopFollowingPlayer(true);
                        momoAI.canChangeAnimation = false;
                        momoAI.canChangeRoutePoint = false;
                        stopOnce = true;
                        getOnce = false;
                    }
                }
                else if (!getOnce) // if we back to normal position on the y axis, return all settings
                {
                    getOnce = true;
                    stopOnce = false;
                    momoAI.canChangeAnimation = true;
                    momoAI.canChangeRoutePoint = true;
                    canCatchPlayer = true;
                }

            }

            // catch player check
            if (PlayerController._instnace.canCatchPlayer && !catchPlayer)
            {
                momoAI.Mute(false);
                canCatchPlayer = true;
                catchPlayer = true;
            }
            else if(!PlayerController._instnace.canCatchPlayer && catchPlayer)
            {
                StopFollowingPlayer(true);
                momoAI.Mute(true);
                canCatchPlayer = false;
                catchPlayer = false;
            }
        }

        if (canCatchPlayer)
        {
            Vector3 toTarget = target.position - transform.position;

            //count Angle
            float angle = Vector3.Angle(toTarget, transform.forward);

            distance = Vector3.Distance(target.position, transform.position);

            // count target taget
            targetPos = characterController.bounds.center;
            // The ray stops at the first collider in targetMask on the way to the player, so a
            // wall in that mask blocks sight; CheckHit reads the stored result.
            Physics.Raycast(transform.position, targetPos - transform.position, out hit, Mathf.Infinity, targetMask);

            // check player behind: out of the view cone the player is not seen, only heard below
            if (angle < viewAngle / 2)
            {
                CheckHit(true);
            }
            else
            {
                // Only this branch clears hittingPlayer; the hearing checks below can still set it
                // back to true in the same frame.
                hittingPlayer = false;
            }

            // With the default values, the player is always heard within 5, heard beyond 5 and up
            // to 10 unless crouched, and heard beyond 10 and up to 15 only when running; beyond 15
            // only sight counts. Example: at distance 8 while crouched, nothing is heard.
            if (distance <= toCloseDistance)
            {
                CheckHit(false);
            }
            else if (distance > toCloseDistance && distance <= hearWalkDistance)
            {
                if (!FirstPersonController.isCrouched)
                {
                    CheckHit(false);
                }
            }
            else if (distance > hearWalkDistance && distance <= hearRunDistance)
            {
                if (FirstPersonController.run)
                {
                    CheckHit(false);
                }
            }

            // attack part
            if (distance < getAttackDistance && isFollowingPlayer)
            {
                // Attack starts below 7 and ends only at 9 or more (getAttackDistance + 2), so the
                // Momo does not flip between attack and run at a single distance; SetAttack is
                // told whether the player is crouched.
                attacking = true;
                if (FirstPersonController.isCrouched)
                {
                    momoAI.SetAttack(true);
                }
                else
                {
                    momoAI.SetAttack(false);
                }

            }

            if (distance >= getAttackDistance + 2f && attacking)
            {
                attacking = false;
                momoAI.SetRun();
            }

            // With the defaults the jump window is 9.5 to 10.5; jumpLock makes CheckIfJump fire
            // once, since nothing in this class sets it back to false.
            if (distance > (jumpDistance - 0.5f) && distance < (jumpDistance + 0.5f) && isFollowingPlayer && !jumpLock)
            {
                momoAI.CheckIfJump();
                jumpLock = true;
            }

            // The timer grows only while the Momo is following and not sensing the player, and any
            // Hit resets it, so the default 5 s must pass without contact before the chase stops.
            if (!hittingPlayer && isFollowingPlayer && canStopFollowingPlayer)
            {
                notSeePlayerTimer += Time.deltaTime;
                if (notSeePlayerTimer > stopFollowingTime)
                {
                    StopFollowingPlayer(true);
                }
            }
        }
        
    }

    /// <summary>
    /// setIdle is passed straight to SetLooking, and clearing the timer means the next chase starts
    /// its give-up count from zero.
    /// </summary>
    public void StopFollowingPlayer(bool setIdle)
    {
        momoAI.SetLooking(setIdle);
        notSeePlayerTimer = 0;
        isFollowingPlayer = false;
    }

    /// <summary>
    /// With true, the stored ray must have struck a Player-tagged collider; with false, the
    /// caller's distance test already counts as contact.
    /// </summary>
    private void CheckHit(bool checkHiting)
    {
        if (checkHiting)
        {
            if (hit.collider != null)
            {
                if (hit.collider.tag == "Player")
                {
                    Hit();
                }
                else
                {
                    hittingPlayer = false;
                }
            }
            else
            {
                hittingPlayer = false;
            }
        }
        else
        {
            Hit();
        }

    }

    private void Hit()
    {
        hittingPlayer = true;

        notSeePlayerTimer = 0;

        // if we dont follow the player, go
        if (!isFollowingPlayer)
        {
            // Only the first contact of a chase aligns momoAI to the target; later hits just
            // refresh the timer.
            momoAI.AllignTargetToPlayer(target);
            isFollowingPlayer = true;
        }
    }

}
