/*
 * Each frame decides whether the target can be seen, within a 130 degree cone and 20 metres, or
 * heard, by distance and its movement state, and confirms it with a raycast to its controller's
 * centre. A clear line registers this watcher with WatcherController once, and losing it removes
 * it once. Other code calls RotateHeadToTarget to ease the head toward the target and, after a
 * warning, back to its saved rest rotation, and PlayAudio to speak a warning or catch line.
 */
using System.Collections.Generic;
using SmartFPController;
using UnityEngine;

public class HeadWatcher : MonoBehaviour
{
    public int id;

    public List<NPCTalking> npcs = new List<NPCTalking>();
    public int groupId = -1;

    public int neededItemId = -1;

    public Transform target;
    public Animator animator;


    [Header("AUDIO")]
    public AudioSource voiceSource;
    [Header("AUDIO")]
    public AudioSource connectedAudioSource;

    public AudioClip warnAudioClip;
    public AudioClip catchAudioClip;

    /// <summary>
    /// Keeps adds and removes with WatcherController paired: each happens only when this flag
    /// flips.
    /// </summary>
    bool targetInRange;
    bool rotatingHead, rotatingHead2;
    float timeStartedLerping;
    /// <summary>
    /// savedRot is the rest rotation captured in Start, world or local depending on localRotation.
    /// </summary>
    Quaternion targetRot, savedRot;

    public LayerMask targetMask;

    float viewAngle = 130f;
    float viewDistance = 20f;

    float toCloserDistance = 4;
    float hearWalkDistance = 7;
    float hearRunDistance = 12;

    RaycastHit hit;

    Vector3 targetPos;
    /// <summary>
    /// Taken from the target in Start, so Raycasting needs a target that was already set before
    /// Start.
    /// </summary>
    CharacterController cc;

    float timeTakenDuringLerp = 1f;
    float speed = 0.2f;

    public bool localRotation;

    bool lockRotation;

    public Transform point;

    public List<NPCTalking> npcTalking = new List<NPCTalking>();


    private void Start()
    {
        if (!localRotation)
        {
            savedRot = transform.rotation;
        }
        else
        {
            savedRot = transform.localRotation;
        }

        if(target != null)
        {
            cc = target.GetComponent<CharacterController>();
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (rotatingHead)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // The factor grows with time at speed 0.2 and reaches 0.8 when this turn stops after 4
            // seconds; the return below stops after 3 seconds, at 0.6.
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, percentageComplete * speed);

            if (percentageComplete > 4)
            {
                rotatingHead = false;
            }
        }
        if (rotatingHead2)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // The rest rotation is local when localRotation is set, so it is applied to the local one.
            if (localRotation)
            {
                transform.localRotation = Quaternion.Lerp(transform.localRotation, savedRot, percentageComplete * speed);
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, savedRot, percentageComplete * speed);
            }

            if (percentageComplete > 3)
            {
                rotatingHead2 = false;
            }
        }
    }

    //Rotate head to look the player
    public void RotateHeadToTarget(bool warning, bool walking)
    {
        // A walking target gets the turn 1.4 seconds late; a warning also schedules the return to
        // rest 3 seconds after this call, so the two can overlap.
        if (walking)
        {
            Invoke("RotateHead", 1.4f);
        }
        else
        {
            RotateHead();
        }


        if (warning)
        {
            Invoke("RotateHeadToStartRotation", 3);
        }
    }
    void RotateHead()
    {
        Vector3 targetDir = target.position - transform.position;
        targetRot = Quaternion.LookRotation(targetDir);


        //null x and z
        targetRot.x = 0;
        targetRot.z = 0;

        timeStartedLerping = Time.time;
        rotatingHead = true;
    }


    //Start Rotate head to default rotation
    void RotateHeadToStartRotation()
    {
        if (animator != null)
        {
            animator.SetTrigger("Start");
        }


        // For local rotation the rest pose becomes all-zero components rather than the saved one.
        // It is local, so the turn to the target, which works in world space, stops for the return.
        if (localRotation)
        {
            // The zeroing lasts for later calls too, because savedRot itself is changed.
            savedRot.x = 0;
            savedRot.y = 0;
            savedRot.z = 0;
            rotatingHead = false;
        }

        // In world mode this redirects a turn that is still running toward the rest rotation, so
        // the two lerps do not pull against each other.
        targetRot = savedRot;

        timeStartedLerping = Time.time;
        rotatingHead2 = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            Vector3 targetDir = target.position - transform.position;
            // Sight needs an angle under half of viewAngle, 65 degrees, and a distance under 20;
            // failing it calls TargetOutOfReach, though the hearing checks below can raycast again
            // in the same frame.
            float angle = Vector3.Angle(targetDir, transform.forward);
            float distance = Vector3.Distance(target.position, transform.position);

            if (angle < viewAngle / 2 && distance < viewDistance)
            {
                Raycasting();
            }
            else
            {
                TargetOutOfReach();
            }


            // Hearing: within 4 metres always, from 4 to 7 when the target moves uncrouched, and
            // from 7 to 12 only when it runs; a running target 10 metres behind is still raycast.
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
    }

    void Raycasting()
    {
        targetPos = cc.bounds.center;

        // The ray aims at the controller's bounds centre and stops at the first collider in
        // targetMask; a miss leaves no collider.
        Physics.Raycast(transform.position, targetPos - transform.position, out hit, Mathf.Infinity, targetMask);

        if (hit.collider != null)
        {
            // Only a Player-tagged first hit counts; any other blocker counts as lost sight.
            if (hit.collider.tag == "Player")
            {
                if (!targetInRange)
                {
                    WatcherController._instance.AddWatcher(this);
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

    void TargetOutOfReach()
    {
        if (targetInRange)
        {
            WatcherController._instance.RemoveWatcher(this);
            targetInRange = false;
        }
    }


    public void PlayAudio(bool warning)
    {
        if (voiceSource != null)
        {
            //Stop other texts
            if (voiceSource.isPlaying)
            {
                voiceSource.Stop();

                //connected sources
                if (connectedAudioSource != null)
                {
                    connectedAudioSource.Stop();
                }

                //stop other watchers texts
                foreach (NPCTalking npc in npcTalking)
                {
                    npc.StopTalking();
                }
            }


            //Play text
            if (warning)
            {
                if (warnAudioClip != null)
                {
                    voiceSource.PlayOneShot(warnAudioClip);
                }
            }
            else
            {
                if (catchAudioClip != null)
                {
                    voiceSource.PlayOneShot(catchAudioClip);
                }
            }
        }
    }


    //disable animator
    public void StopAnimator()
    {
        if(animator != null)
        {
            animator.SetTrigger("Stop");
        }
    }


    public void ReturnPoint()
    {     
        // Each call adds a new empty child 1.2 metres in front and stores it in point, replacing
        // the previous reference.
        GameObject pointCont = new GameObject();
        pointCont.transform.SetParent(gameObject.transform);
        pointCont.transform.position = gameObject.transform.position + (gameObject.transform.forward*1.2f);

        point = pointCont.transform;
    }
}
