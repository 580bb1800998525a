using UnityEngine;
using Pathfinding.Examples;

/// <summary>
/// Monster that starts walking, runs once the target is on its camera, and attacks within 4 units.
/// </summary>
public class MonsterCont : MonoBehaviour
{
    [Header("Monster")]
    public Camera myCamera;
    public Animator myAnimator;
    public MineBotAI mineBotAi;

    [Header("Target")]
    public Transform targetPoint;

    float timeStartedLerping;

    float timeTakenDuringLerp = 5f;

    bool attacking;
    bool searchPlayer = true;
    float runSpeed;

    void Start()
    {
        // The agent's own speed is kept for the run; the walk while searching creeps.
        runSpeed = mineBotAi.speed;
        SetWalk();
    }

    // Update is called once per frame
    void Update()
    {
        if (searchPlayer)
        {
            Vector3 screenPoint = myCamera.WorldToViewportPoint(targetPoint.position);
            // On screen means in front of the camera and inside the viewport.
            bool onScreen = screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;

            if (onScreen)
            {
                //follow target to his live location
                FollowTarget();

                searchPlayer = false;
            }
        }
        else
        {
            //distance between monster and target position
            float distance = Vector3.Distance(myCamera.transform.position, targetPoint.position);


            //attack or run
            if (distance < 4)
            {
                if (!attacking)
                {
                    attacking = true;

                    //attack
                    SetAttack();
                }
            }
            else
            {
                attacking = false;

                //run
                SetRun();
            }

            //attack - look the player
            if (attacking)
            {
                // timeStartedLerping is never set, so the blend is already at full weight and the
                // turn snaps.
                float timeSinceStarted = Time.time - timeStartedLerping;
                float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

                Vector3 targetDir = targetPoint.transform.position - transform.position;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(targetDir), percentageComplete);

            }
        }
    }

    //FollowTarget
    void FollowTarget()
    {
        //start run
        SetRun();
    }



    //----SET ANIMATIONS
    void SetWalk()
    {
        //stop search
        mineBotAi.speed = 0.01f;

        //set animator
        myAnimator.SetBool("walk", true);
        myAnimator.SetBool("run", false);
        myAnimator.SetBool("attack", false);
    }

    void SetRun()
    {
        //run at the agent's own speed, also after an attack stopped it
        mineBotAi.speed = runSpeed;

        //set animator
        myAnimator.SetBool("walk", false);
        myAnimator.SetBool("run", true);
        myAnimator.SetBool("attack", false);
    }

    void SetAttack()
    {
        //stop monster
        mineBotAi.speed = 0;

        //set animator
        myAnimator.SetBool("walk", false);
        myAnimator.SetBool("run", false);
        myAnimator.SetBool("attack", true);
    }
}
