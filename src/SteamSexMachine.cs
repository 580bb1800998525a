/*
 * Runs a steam machine that starts on scene load and is toggled by clicking its lever. While the
 * camera is within 6 units, Update raycasts from the screen centre, and a left click on the lever
 * object flips the machine between ActiveMachine and DisactiveMachine. Each of these sets a lever
 * rotation and an animator speed target and starts a one-second eased transition in FixedUpdate.
 */
using UnityEngine;

public class SteamSexMachine : MonoBehaviour {

    public LayerMask mask;
    public RayController rayController;

    public ParticleSystem steamPartlice;

    public Transform lever;
    Quaternion targetRot;
    Camera mainCam;
    bool blockadeChangeCursor;

    bool isLerping;
    float timeTakenDuringLerp = 1f;
    float timeStartedLerping;
    float speed = 2f;

    public Animator animator;
    float animatorSpeedTarget;

    /// <summary>
    /// Starts true because Start already calls ActiveMachine, so the first lever click stops the
    /// machine.
    /// </summary>
    private bool activated = true;

    // Sounds
    [Header("Audio")]
    public AudioSource steamAudio;
    public AudioSource machineAudio;
    public AudioSource startEndAudio;
    public AudioClip startClip;
    public AudioClip endClip;

    // Use this for initialization
    void Start ()
    {
        mainCam = Camera.main;
        ActiveMachine();
        animator.enabled = true;
        MadnessEffect._instance.AddMadnessPoints(3);
    }

    void SetTargetRot (Vector3 target)
    {
        // Writing eulerAngles sets the whole rotation: (0, -90, 0) is the running pose and (0, 0,
        // 0) the stopped pose.
        targetRot.eulerAngles = target;
    }

    void ActiveMachine()
    {
        steamPartlice.Play();
        animatorSpeedTarget = 2.2f;

        startEndAudio.PlayOneShot(startClip);
        SetTargetRot(new Vector3 (0, -90, 0));

        timeStartedLerping = Time.time;
        isLerping = true;
    }

    void DisactiveMachine()
    {
        steamPartlice.Stop();
        steamAudio.Stop();
        machineAudio.Stop();
        animatorSpeedTarget = 0f;
        startEndAudio.PlayOneShot(endClip);
        SetTargetRot(new Vector3(0, 0, 0));

        timeStartedLerping = Time.time;
        isLerping = true;
    }

    // Update is called once per frame
    void Update ()
    {
		if (Vector3.Distance(transform.position,mainCam.transform.position) < 6)
        {
            Ray ray = mainCam.ViewportPointToRay(new Vector3(.5f, .5f));
            RaycastHit hit;

            // Only hits within 4 units on mask count, and a hit must be tagged Lever before it is
            // compared with the lever object.
            if (Physics.Raycast (ray, out hit,4,mask))
            {
                if (hit.collider.tag == "Lever")
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (hit.collider.gameObject == lever.gameObject)
                        {

                            if (!activated)
                                ActiveMachine();
                            else
                                DisactiveMachine();
                            activated = !activated;
                        }

                    }
                }

            }
        }

    }

    void FixedUpdate ()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            lever.localRotation = Quaternion.Lerp(lever.localRotation, targetRot, percentageComplete / speed);

            animator.speed = Mathf.Lerp(animator.speed, animatorSpeedTarget, percentageComplete / speed);

            if (percentageComplete >= 0.85f)
            {
                // Only the start transition has a non-zero target (2.2), so the steam and machine
                // loops begin only after the machine spins up, never after a stop.
                if (animatorSpeedTarget != 0)
                {
                    steamAudio.Play();
                    machineAudio.Play();
                }
                isLerping = false;
            }
        }
    }
}
