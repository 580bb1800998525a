/*
 * A hole that kills the player standing in it, unless EyeMaskController reports dressed with
 * eyeMask false. It marks the player dead and, after its own delay, reports to its
 * HolesController, which lets only the first hole to report run ActiveEvent. That locks the
 * player's controls, shows the monster facing the player and turns the camera toward lookAtTarget.
 * After deathDelay it blacks out the screen and applies damage.
 */
using SmartFPController;
using UnityEngine;

public class HoleController : MonoBehaviour
{
    [Header("Hole")]
    public GameObject monster;
    public Transform lookAtTarget;

    [Header("Player")]
    public Transform playerTransform;
    public Transform cameraTransform;

    Quaternion targetRotation;
    float timeStartedLerping_Transform;

    public float delay;

    public float deathDelay = 2;

    /// <summary>
    /// triggerLocker makes the stay check fire once; tranformingCamera runs the camera turn between
    /// ActiveEvent and the black screen.
    /// </summary>
    bool triggerLocker, tranformingCamera;

    HolesController holesController;

    void OnTriggerStay(Collider other)
    {
        if(other.tag == "Player" && !triggerLocker)
        {
            if (!EyeMaskController._instance.dressed || (EyeMaskController._instance.dressed && EyeMaskController._instance.eyeMask))
            {
                GameManager._instance.playerState = GameManager.PlayerState.death;
                Invoke("SetAction", delay);

                triggerLocker = true;
            }
        }
    }

    void FixedUpdate()
    {
        TransformCamera();
    }

    //Camera Transform
    void TransformCamera()
    {
        if (tranformingCamera)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_Transform;
            // The factor is elapsed time over 0.5 seconds, so the camera reaches the look rotation
            // in half a second and then keeps tracking the target.
            float percentageComplete = timeSinceStarted / 0.5f;

            //Transform Camera
            Vector3 targetDir = lookAtTarget.position - cameraTransform.transform.position;
            targetRotation = Quaternion.LookRotation(targetDir);

            cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, targetRotation, percentageComplete);
        }
    }

    //Set action death
    void SetAction()
    {
        // Without a HolesController this hole does not run its event, though the player state is
        // already set to death.
        if (holesController!=null)
        {
            holesController.SetAction(this);
        }
    }
    public void ActiveEvent()
    {
        //lock player run
        FirstPersonController.instance.canRun = false;

        //disable
        DisablePlayerActions();

        //Kill monster
        ActiveMonster();

        //timeStartedLerping_Transform
        timeStartedLerping_Transform = Time.time;
        tranformingCamera = true;

        //black screen
        Invoke("SetBlackScreen", deathDelay);
    }

    //Kill monster
    void ActiveMonster()
    {
        if (monster != null)
        {
            monster.SetActive(true);

            Vector3 targetDir = playerTransform.position - monster.transform.position;
            Quaternion lookRotation = Quaternion.LookRotation(targetDir);

            Quaternion holeRot = transform.rotation;
            // The look rotation keeps its own y and w but takes x and z from the hole's rotation.
            lookRotation.x = holeRot.x;
            lookRotation.z = transform.rotation.z;
            monster.transform.rotation = lookRotation;
        }
    }



    //disable player camera
    void DisablePlayerActions()
    {
        CameraControll._instance.EnabledFPC(false);
        PausePanelController._instance.canOpenPausePanel = false;
    }

    //Set black screen
    void SetBlackScreen()
    {
        tranformingCamera = false;

        //Set Black screen
        BlackScreen._instance.SetBlackScreen();

        //kill player; without a monster the hit comes from the hole
        PlayerController._instnace.TakeDamage(monster != null ? monster.transform : transform, 11);
    }

    //Set holesController and delay
    public void SetHolesControllerAndDelay(HolesController holesController, float delay)
    {
        if(this.holesController == null)
        {
            this.holesController = holesController;
        }

        // The first controller stays, but each call overwrites the delay.
        this.delay = delay;
    }
}
