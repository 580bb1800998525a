/*
 * Drives a pathfinding monster that patrols route points, idles or looks around at random, chases
 * the player and can be sent away. It moves the AIPath target: on patrol the target jumps to the
 * next route point, and during a chase it is parented to the player. OnTargetReached either fires
 * a one-shot callback or picks the next patrol step. SetAnimation resets triggers and sets
 * canMove, SetAudio restarts playback only when the clip changes, and a delayed SetWalk, cancelled
 * before each reschedule, ends idles and looks.
 */
using Pathfinding.Examples;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Seeker))]
public class MomoAI : AIPath
{
    [HideInInspector]
    public Animator animator;
    public MomoWatcher momoWatcher;

    [Header("Audio")]
    private AudioSource audioSource;
    public AudioSource footstep;
    private bool mute = false;
    private float targetVolume;
    private float distance;

    private bool followPlayer;

    private bool firstFollowed = false;

    public AudioClip walkAudioClip;
    public AudioClip runAudioClip;
    public AudioClip jumpAudioClip;
    public AudioClip defeatPlayerAudioClip;
    public AudioClip screamAudioClip;
    public AudioClip leftFoot;
    public AudioClip rightFoot;
    public AudioClip followMusic;

    [HideInInspector]
    public UnityEngine.Events.UnityAction targetReachedAction;

    public Transform player;

    private bool goingAway = false;
    [Header("MOMO")]
    public Transform[] routePoints = new Transform[2];

    [Range(0f, 100f)] public float chanceToIdle = 50f;
    public Vector2 idleTime = new Vector2(2f, 10f);
    public Vector2 lookingTime = new Vector2(2f, 10f);

    [Range(0f, 100f)] public float chanceToJump = 20f;
    /// <summary>
    /// Starts at -1 so the first advance in Start lands on route point 0.
    /// </summary>
    private int routePointId = -1;
    private string currentState = string.Empty;

    public List<Collider> attackColliders = new List<Collider>();
    public List<Collider> jumpColliders = new List<Collider>();

    private float runSpeed = 9;
    private float walkSpeed = 4;

    public bool canChangeRoutePoint = true;
    public bool canChangeAnimation = true;

    public  void Start()
    {
        DeactiveJumpColliders();
        DeactiveWeapon();
        animator = GetComponent<Animator>();
        ChangeTargetPosition();

        if (GetComponent<AudioSource>())
        {
            audioSource = GetComponent<AudioSource>();
        }
        base.Start();
    }

    public void StopFollowingPlayer()
    {
        momoWatcher.canCatchPlayer = false;
        momoWatcher.StopFollowingPlayer(true);
    }

    protected override void Update()
    {
        base.Update();

        // Fades volume toward targetVolume by Time.deltaTime per frame, so a fade from 1 to 0
        // takes one second.
        if (mute)
        {
            if (audioSource != null)
            {
                audioSource.volume = Mathf.MoveTowards(audioSource.volume, targetVolume, Time.deltaTime);
            }
        }

        if(goingAway && !firstFollowed)
        {
            distance = Vector3.Distance(transform.position, player.position);

            if (distance < 26)
            {
                // Within 26 units, the monster leaves if the mask is dressed but eyeMask is false;
                // otherwise the watcher component is switched back on.
                if (EyeMaskController._instance.dressed && !EyeMaskController._instance.eyeMask)
                {
                    goingAway = false;
                    if(!firstFollowed)
                        momoWatcher.enabled = false;

                    SetAnimation("GoAway");
                    // Deactivation waits eight seconds, and DeactiveMonster rechecks the chase
                    // flags then, so a chase begun meanwhile keeps the monster active.
                    Invoke("DeactiveMonster", 8f);
                    Mute(true);
                }
                else
                {
                    momoWatcher.enabled = true;
                }
                
            }
         }
    }

    private void DeactiveMonster()
    {
        if (!followPlayer && !firstFollowed)
        {
            gameObject.SetActive(false);
        }
    }

    public void GoAway()
    {
        goingAway = true;
    }

    public override void OnTargetReached()
    {
        // A pending callback takes priority over patrol; it is cleared after running, so the next
        // arrival patrols normally.
        if (targetReachedAction == null)
        {
            if (!followPlayer)
            {
                // The next route point is chosen before deciding whether to idle, so an idle ends
                // with SetWalk heading to the new point.
                ChangeTargetPosition();
                if (CheckSetIdle())
                {
                    SetAnimation("SetIdle");
                    SetAudio(walkAudioClip);
                    RandomIdleTime();
                }
                else
                {
                    if (IsInvoking("SetWalk")) CancelInvoke("SetWalk");
                    SetWalk();
                }
            }
        }
        else
        {
            targetReachedAction();
            targetReachedAction = null;
        }
    }

    private void SetEat()
    {
        SetAnimation("SetEat");
        canMove = false;
        canSearch = false;
    }

    private bool CheckSetIdle()
    {
        // Random.Range with floats includes both ends, so chance lies in 0..101; with chanceToIdle
        // 50 the idle odds are about 50/101, and even 100 leaves a small chance to walk.
        float chance = UnityEngine.Random.Range(0f, 100f + 1);
        if (chance <= chanceToIdle)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void SetAudio(AudioClip clip)
    {
        if (audioSource != null)
        {
            if (audioSource.clip != clip)
            {
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }

    private void RandomIdleTime()
    {
        // With the default idleTime (2, 10) the wait is 2 to 11 seconds.
        float randomTime = UnityEngine.Random.Range(idleTime.x, idleTime.y + 1);
        if (IsInvoking("SetWalk")) CancelInvoke("SetWalk");
        Invoke("SetWalk", randomTime);
    }

    private void SetWalk()
    {
        speed = walkSpeed;
        SetAnimation("SetWalk");
        SetAudio(walkAudioClip);
    }

    public void SetRun()
    {
        speed = runSpeed;
        // Clearing currentState makes SetAnimation treat SetRun as a change, so the run trigger is
        // sent again even when already running.
        currentState = null;
        SetAnimation("SetRun");
        SetAudio(runAudioClip);
    }

    private void ChangeTargetPosition()
    {
        if (canChangeRoutePoint && !followPlayer && routePoints.Length > 0)
        {
            // After a chase the target may still be parented to the player; detaching it lets it
            // stay at the route point.
            if (target.parent != null)
            {
                target.SetParent(null);
            }
            // Cycles the index; with two route points it goes -1, 0, 1, 0, 1.
            routePointId++;
            if (routePointId > routePoints.Length - 1)
            {
                routePointId = 0;
            }
            target.position = routePoints[routePointId].position;
        }
    }

    public void ChangeTargetPosition(Transform targetTransform)
    {
        if (target.parent != null)
        {
            target.SetParent(null);
        }
        momoWatcher.StopFollowingPlayer(false);

        target.position = targetTransform.position;
        targetReachedAction = SetEat;
        // Clears a SetEat trigger left from an earlier meal so it does not fire before arrival.
        animator.ResetTrigger("SetEat");
        SetWalk();
    }

    public void ResetTriggers()
    {
        animator.ResetTrigger("SetIdle");
        animator.ResetTrigger("SetLooking");
        animator.ResetTrigger("SetWalk");
        animator.ResetTrigger("SetAttack");
        animator.ResetTrigger("SetRun");
        animator.ResetTrigger("SetAttackWhenCrought");
        // Also clears the current trigger, which covers names outside this list such as SetJump,
        // SetEat or GoAway.
        animator.ResetTrigger(currentState);
    }

    private void SetAnimation(string animationState)
    {
        if (canChangeAnimation)
        {
            if (animator != null)
            {
                // Triggers and canMove change only on a new state; currentState is stored either
                // way.
                if (currentState != animationState)
                {
                    ResetTriggers();

                    // Idle, looking and both attacks freeze movement, while walk and run allow it;
                    // any other state, such as SetJump, SetEat or GoAway, leaves canMove
                    // unchanged.
                    if (animationState == "SetIdle" || animationState == "SetLooking" || animationState == "SetAttack" || animationState == "SetAttackWhenCrought")
                    {
                        canMove = false;
                    }
                    else if (animationState == "SetWalk" || animationState == "SetRun")
                    {
                        canMove = true;
                    }
                    animator.SetTrigger(animationState);
                }
                currentState = animationState;
            }
        }
    }

    public void AllignTargetToPlayer(Transform targetTrans)
    {
        // A chase cancels any pending delayed walk and any one-shot callback, so neither can
        // redirect the monster.
        if (IsInvoking("SetWalk")) CancelInvoke("SetWalk");
        targetReachedAction = null;
        followPlayer = true;
        firstFollowed = true;

        // The player-state check happens only when followMusic is set; without it, followPlayer
        // stays true.
        if (followMusic != null)
        {
            if (GameManager._instance.playerState == GameManager.PlayerState.normal)
            {
                MusicBox._instance.TurnUpWithTurnDownPrevious(followMusic);
            }
            else
            {
                // If the player is not in the normal state, the run still starts, but followPlayer
                // and canCatchPlayer are cleared.
                followPlayer = false;
                momoWatcher.canCatchPlayer = false;
            }
        }

        target.position = targetTrans.position;
        target.SetParent(targetTrans);
        target.localPosition = new Vector3(0, 0, 0);
        SetRun();
        SetAudio(runAudioClip);
    }

    public void CheckAttack()
    {
         if (GameManager._instance.playerState != GameManager.PlayerState.normal)
        {
            CalmDown();
        }
    }

    public void Mute(bool m)
    {
        if (m)
            targetVolume = 0f;
        else
            targetVolume = 1f;

        mute = m;
    }

    public void CalmDown()
    {
        // Silences over one second, stops the chase, switches the watcher off and idles in place;
        // the defeat clip starts while that fade runs.
        targetVolume = 0f;
        mute = true;
        followPlayer = false;
        momoWatcher.enabled = false;
        SetAnimation("SetIdle");
        momoWatcher.canCatchPlayer = false;
        SetAudio(defeatPlayerAudioClip);

    }

    public  void SetAttack(bool isCrouched)
    {
        targetReachedAction = null;
         if (GameManager._instance.playerState != GameManager.PlayerState.normal)
        {
            CalmDown();
        }
        else
        {
            if (isCrouched)
            {
                SetAnimation("SetAttackWhenCrought");
            }
            else
            {
                 SetAnimation("SetAttack");
            }
            SetAudio(runAudioClip);
        }
    }

    public void SetLooking(bool setIdle)
    {
        // Must be cleared first, because ChangeTargetPosition at the end picks a route point only
        // when not following.
        followPlayer = false;

        if(followMusic != null)
        {
            if(GameManager._instance.playerState == GameManager.PlayerState.normal)
            {
                MusicBox._instance.TurnUpWithTurnDownPrevious(MusicBox._instance.darkWorldClip);
            }
        }
        SetAnimation("SetLooking");
        // The defaults give 2 to 11 seconds of looking; with setIdle false the walk is scheduled
        // with no delay.
        float randomTime = UnityEngine.Random.Range(lookingTime.x, lookingTime.y + 1);
        if (IsInvoking("SetWalk")) CancelInvoke("SetWalk");
        if (!setIdle)
        {
            randomTime = 0;
        }

        Invoke("SetWalk", randomTime); 
        ChangeTargetPosition();
    }

    public void ActiveWeapon()
    {
        foreach (var item in attackColliders)
        {
            item.enabled = true;
        }
    }

    public void DeactiveWeapon()
    {
        foreach (var item in attackColliders)
        {
            item.enabled = false;
        }
    }

    public void CheckIfJump()
    {
        float chance = UnityEngine.Random.Range(0f, 100f + 1);
        // A jump needs both the random roll (about 20/101 by default) and the watcher reporting
        // hittingPlayer.
        if (chance <= chanceToJump && momoWatcher.hittingPlayer)
        {
            SetAnimation("SetJump");
            SetAudio(jumpAudioClip);
        }
    }

    public void ActiveJumpColliders()
    {
        foreach (var item in jumpColliders)
        {
            item.enabled = true;
        }
    }

    public void DeactiveJumpColliders()
    {
        foreach (var item in jumpColliders)
        {
            item.enabled = false;
        }
    }

    public void UnlockJumping()
    {
        momoWatcher.jumpLock = false;
        SetRun();
    }

    public void PlayRightFootAudio()
    {
        footstep.PlayOneShot(rightFoot, 1f);
    }

    public void PlayLeftFootAudio()
    {
        footstep.PlayOneShot(leftFoot, 1f);
    }
    
    public void GetALife(float _speed, bool idleFirst)
    {
        // Fetched here in case this is called before Start has assigned the animator and the
        // audio source, so that the run below sets its trigger and audio.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        // AllignTargetToPlayer calls SetRun before runSpeed is updated, so speed first takes the
        // previous runSpeed (9 by default); unless idleFirst is set, it is then set to _speed, and
        // the new runSpeed takes effect on the next SetRun.
        AllignTargetToPlayer(player);
        animator.enabled = true;
        runSpeed = _speed;

        if (!idleFirst)
        {
            speed = _speed;
        }

    }

    public void SetScreamAudio()
    {
        if (screamAudioClip != null)
        {
            SetAudio(screamAudioClip);
        }
    }

}
