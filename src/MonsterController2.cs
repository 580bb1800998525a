/*
 * Drives a monster that patrols checkpoints and chases the player by moving a shared target
 * transform: ChangeCheckpoint puts it on the next checkpoint, and FollowPlayer parents it to the
 * player. Each frame, Update measures the distance from monsterCam to target1. Within 4 units it
 * attacks. Otherwise it tests whether target1 is on screen with a clear line, turns
 * monsterSeePlayer green and starts a chase when it is. CountTime ends a chase after
 * timeToStopFollow seconds and resumes the patrol at walking speed.
 */
using Pathfinding.Examples;
using UnityEngine;
using UnityEngine.UI;

public class MonsterController2 : MonoBehaviour
{
    [Header("Monster")]
    public Camera monsterCamera;

    public MonsterCheckpoint[] checkPoints;
    public MineBotAI mineBot;

    [Header("Player")]
    public GameObject player;
    public Animator animator;

    [Header("Target")]
    public Transform target;

    [Header("Sounds - Scream")]

    public AudioSource screamAudioSource;
    public AudioClip scream;

    [Header("Sounds - Footstep")]
    public AudioSource audioSourceFootstep;
    public AudioClip footLeft;
    public AudioClip footRight;

    private Quaternion targetRotation;
    /// <summary>
    /// Index of the checkpoint ChangeCheckpoint uses next.
    /// </summary>
    private int currentCheckpoint;
    /// <summary>
    /// Once set, it is never cleared, so the scream plays at most once in the monster's life, and
    /// CountTime also sets it at the end of a chase.
    /// </summary>
    private bool screeamSoundBlock;
    private bool followPlayer;
    private bool closed;

    private bool rotateToTarget;

    /// <summary>
    /// Seconds a chase lasts. CountTime accumulates them only while followPlayer is set and resets
    /// them to 0 when the chase ends.
    /// </summary>
    private float timeToStopFollow = 10f;

    //Float lerping
    float time;
    float timeStartedLerping;
    float timeTakenDuringLerp = 5f;

    /// <summary>
    /// Speed given to mineBot while running. startSpeed keeps the speed it had at Start, for
    /// walking and attacking.
    /// </summary>
    float runningSpeed = 1f;
    float startSpeed;
    float distance;

    public Camera monsterCam;
    public Transform target1;
    [Header("Follow")]
    private bool canSee = true;
    /// <summary>
    /// Lower bounds that target1's screen position must exceed to count as visible: x and y in
    /// pixels, z in world units in front of the camera.
    /// </summary>
    public float _screenPosYCon;
    public float _screenPosXCon;
    public float _screenPosZCon;


    public Image monsterSeePlayer;

    /// <summary>
    /// The base speed is recorded before any Set method changes it, then target is placed on the
    /// first checkpoint.
    /// </summary>
    private void Start()
    {
        startSpeed = mineBot.speed;
        ChangeCheckpoint();
    }

    /// <summary>
    /// Touching the player only sets followPlayer, without the scream, reparenting or run animation
    /// of FollowPlayer. Because followPlayer is then already true, the sight check no longer calls
    /// FollowPlayer either.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            followPlayer = true;
        }
    }

    /// <summary>
    /// Does nothing during a chase or with no checkpoints. With three checkpoints, indices 0, 1 and
    /// 2 are used in turn, then the index wraps to 0.
    /// </summary>
    public void ChangeCheckpoint()
    {
        if (!followPlayer && checkPoints.Length != 0)
        {
            target.transform.position = checkPoints[currentCheckpoint].gameObject.transform.position;

            if (currentCheckpoint != checkPoints.Length - 1)
            {
                currentCheckpoint++;
            }
            else
            {
                currentCheckpoint = 0;
            }
        }
    }

    private void Update()
    {
        CountTime();

        if (canSee)
        {
            // Distance is measured from the monster's camera, not from this object's own position.
            distance = Vector3.Distance(monsterCam.transform.position, target1.position);
            var threeDPos = target1.transform.position;

            if (distance > 4)
            {
                // Out of reach again, the attack gives way to the chase's run or the patrol's walk.
                if (animator.GetBool("attack"))
                {
                    if (followPlayer) SetRun(); else SetWalk();
                }

                // x and y come out in pixels. z is the distance in front of the camera, so the z
                // check rejects points behind it.
                Vector3 screenPos = monsterCam.WorldToScreenPoint(threeDPos);
                if (screenPos.x > _screenPosXCon && screenPos.x < monsterCam.pixelWidth && screenPos.y > _screenPosYCon && screenPos.y < monsterCam.pixelHeight && screenPos.z > _screenPosZCon)
                {
                    // Linecast returns true when any collider lies between target1 and the camera,
                    // so the player counts as seen only with nothing in between.
                    if (!Physics.Linecast(threeDPos, monsterCam.transform.position))
                    {
                        monsterSeePlayer.color = Color.green;

                        // The scream and the switch to running happen once per chase, not every
                        // frame the player stays visible.
                        if (!followPlayer)
                        {
                            FollowPlayer();
                            followPlayer = true;
                        }
                    }
                    else
                    {
                        monsterSeePlayer.color = Color.red;
                    }
                }
                else
                {
                    monsterSeePlayer.color = Color.red;
                }
            }
            else
            {
                // Within 4 units SetAttack runs every frame, whether or not a chase is on.
                SetAttack();
            }
        }
    }

    private void FollowPlayer()
    {
        if (!screeamSoundBlock)
        {
            screamAudioSource.PlayOneShot(scream, 1);
            screeamSoundBlock = true;
        }

        SetTargetToPlayer();
        SetRun();
    }

    /// <summary>
    /// ChangeCheckpoint is called only after followPlayer is cleared, because it does nothing
    /// during a chase.
    /// </summary>
    private void CountTime()
    {
        if (followPlayer)
        {
            time += Time.deltaTime;

            if (time >= timeToStopFollow)
            {
                target.SetParent(null);
                SetWalk();
                followPlayer = false;
                screeamSoundBlock = true;
                ChangeCheckpoint();
                time = 0;
            }
        }
    }

    /// <summary>
    /// Parented at zero local offset, target follows the player's position until CountTime detaches
    /// it.
    /// </summary>
    private void SetTargetToPlayer()
    {
        target.SetParent(player.transform);
        target.localPosition = new Vector3(0f, 0f, 0f);
    }


    void FixedUpdate()
    {
        if (rotateToTarget)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            var direction = player.transform.position - transform.position;

            targetRotation = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, percentageComplete);
        }
    }

    public void PlayFootLeft()
    {
    }

    public void PlayFootRight()
    {
    }

    private void SetAttack()
    {
        animator.SetBool("walking", false);
        animator.SetBool("running", false);
        animator.SetBool("attack", true);
        // Attack restores the base speed. The attack flag is cleared by SetRun and SetWalk.
        mineBot.speed = startSpeed;
    }

    private void SetWalk()
    {
        mineBot.speed = startSpeed;
        animator.SetBool("attack", false);
        animator.SetBool("running", false);
        animator.SetBool("walking", true);
    }

    private void SetRun()
    {
        animator.SetBool("attack", false);
        animator.SetBool("walking", false);
        animator.SetBool("running", true);
        mineBot.speed = runningSpeed;
    }

    public void SetWalkSpeedToZero()
    {
        mineBot.speed = 0;
    }

    /// <summary>
    /// This restores runningSpeed, not startSpeed.
    /// </summary>
    public void SetWalkSpeedToNormal()
    {
        mineBot.speed = runningSpeed;
    }
}
