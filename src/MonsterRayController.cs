/*
 * Sweeps a detection ray back and forth in front of a mine-bot monster, and switches the monster
 * into a chase when the ray or its trigger touches the player. A catch clears hitting, swaps the
 * audio, speeds up the animator and bot, and parents the path target to the player.
 * SetRunningSpeed(false) and SetParentToTarget(false) lead back to walking, restoring the cached
 * walk speed and patrol audio.
 */
using Pathfinding.Examples;
using UnityEngine;

public class MonsterRayController : MonoBehaviour
{
    public bool hitting = true;
    public float runningSpeed = 6f;

    private float distance = 30f;
    private float rayHeight = 1.5f;
    private float raySpeed = 900;
    private float sweepAngle = -95;
    private bool sweepingUp = true;

    public GameObject targetController;
    public GameObject player;

    public Animator monsterAnimator;

    public AudioSource impactSource;
    public AudioSource environmentSource;
    public AudioSource monsterFollow;
    public AudioSource monsterNotFollow;

    public AudioClip impact;

    private new Random random;

    private bool sweepingDown;
    private Ray ray;
    private RaycastHit hit;
    private Vector3 rayDirection;
    private Vector3 rayStartPosition;
    private Quaternion spreadAngle;

    private SphereCollider bigCollider;

    /// <summary>
    /// Bot speed cached in Start and restored when running ends.
    /// </summary>
    private float walkSpeed;

    private void Start()
    {
        bigCollider = GetComponent<SphereCollider>();
        walkSpeed = GetComponent<MineBotAI>().speed;
        Debug.Log("Poprawić skrypt!!!!");
    }

    void MonsterGetPlayer()
    {
        hitting = false;
        if (monsterFollow != null)
            monsterFollow.Play();
        if (monsterNotFollow != null)
            monsterNotFollow.Stop();

        if (environmentSource != null)
            environmentSource.Play();

        SetAnimationSpeed(3.3f);
        SetRunningSpeed(true);
        SetParentToTarget(true);
    }

    public void SetAnimationSpeed(float speed)
    {
        if (monsterAnimator != null)
            monsterAnimator.speed = speed;
    }

    public void SetRunningSpeed(bool isRunning)
    {
        if (isRunning)
        {
            GetComponent<MineBotAI>().speed = runningSpeed;
        }
        else
        {
            // The impact plays only when the speed actually changes from a run, so repeated calls
            // stay quiet.
            if (GetComponent<MineBotAI>().speed != walkSpeed)
                impactSource.PlayOneShot(impact);

            GetComponent<MineBotAI>().speed = walkSpeed;

            if (environmentSource != null)
                environmentSource.Stop();
            if (monsterFollow != null)
                monsterFollow.Stop();
            if (monsterNotFollow != null)
                monsterNotFollow.Play();
        }
    }

    public void SetParentToTarget(bool isRunning)
    {
        if (isRunning)
        {
            // Turns the controller's canChangeTransform flag off while the target rides on the
            // player; the else branch turns it back on when detached.
            targetController.GetComponent<AITargetController>().canChangeTransform = false;
            targetController.transform.SetParent(player.transform);
            targetController.transform.localPosition = Vector3.zero;
        }
        else
        {
            targetController.GetComponent<AITargetController>().canChangeTransform = true;
            // Once detached, the target keeps the world position it had on the player.
            targetController.transform.parent = null;
        }
    }

    private void Update()
    {
        rayStartPosition = new Vector3(transform.position.x, transform.position.y + rayHeight, transform.position.z);
        rayDirection = transform.TransformDirection(Vector3.forward);
        // This uses the angle from the previous frame, because sweepAngle is only updated below.
        spreadAngle = Quaternion.AngleAxis(sweepAngle, new Vector3(0, rayHeight, 0));

        // The angle bounces between about -95 and 95 degrees at 900 degrees per second, so one
        // 190-degree pass takes about 0.21 s; bounds are checked before stepping, so at 60 fps it
        // can overshoot by up to 15 degrees.
        if (sweepAngle >= 95)
        {
            sweepingDown = true;
            sweepingUp = false;
        }
        if (sweepAngle <= -95)
        {
            sweepingUp = true;
            sweepingDown = false;
        }

        if (sweepingUp)
        {
            sweepAngle += Time.deltaTime * raySpeed;
        }

        if (sweepingDown)
        {
            sweepAngle -= Time.deltaTime * raySpeed;
        }

        // The axis (0, 1.5, 0) points straight up, so spreadAngle turns the forward direction
        // sideways by sweepAngle degrees.
        rayDirection = spreadAngle * rayDirection;

        Debug.DrawRay(rayStartPosition, rayDirection * distance, Color.red);

        // hitting is cleared on the first catch, so detection stops until something sets it true
        // again.
        if (hitting && Physics.Raycast(rayStartPosition, rayDirection, out hit, distance))
        {
            if (hit.distance < distance && hit.transform.tag == "Player")
            {
                MonsterGetPlayer();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Touching the monster's trigger also catches the player, without the ray.
        if (other.tag == "Player" && hitting)
            MonsterGetPlayer();
    }
}
