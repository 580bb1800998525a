/*
 * A puzzle part that turns 45 degrees about its local z axis per click. When the turn ends, it
 * reports to the P_KeyController if the angle of its chosen axis is within a degree of rotY.
 */
using UnityEngine;

public class P_KeyElement : MonoBehaviour
{
    public P_KeyController keyController;
    public float rotY;
    public State state;

    private Quaternion rotTarget;
    private Vector3 startRot;
    private bool isLerping;
    private float timeStartedLerping;
    private float timeTakenDuringLerp = 1f;
    AudioSource audioSource;
    bool canPlayAudio = true;

    public enum State
    {
        RotY,
        RotZ
    }

    void Awake()
    {
        // Registered in Awake, so the controller's collider list is filled before its Start runs.
        keyController.AddKeyCollider(GetComponent<Collider>());
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void HitItem()
    {
        if (!isLerping)
        {
            // The part leaves the solved set whenever it starts turning.
            keyController.RemovePart(this);
            audioSource.PlayOneShot(audioSource.clip);
            startRot = transform.localEulerAngles;
            // The target adds 45 degrees to z whatever the state; state only picks which angle is
            // checked afterwards.
            rotTarget.eulerAngles = new Vector3(startRot.x, startRot.y, startRot.z + 45);
            timeStartedLerping = Time.time;
            isLerping = true;
        }
    }

    void FixedUpdate()
    {
        if (isLerping)
        {              
             float timeSinceStarted = Time.time - timeStartedLerping;
             float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
             // Each step lerps from the current rotation with a factor equal to elapsed seconds.
             // The turn stops at 0.55 s without snapping to rotTarget.
             transform.localRotation = Quaternion.Lerp(transform.localRotation, rotTarget, (percentageComplete / 1f));

            if (percentageComplete >= 0.55f)
            {
                isLerping = false;
                CheckPosition();
                canPlayAudio = true;
            }
        }
    }

    void CheckPosition()
    {
        // Example: rotY 90 and a reading of 89.6 give -0.4 and count; a reading of 45 gives -45
        // and does not.
        if(state == State.RotZ)
        {
            // The check is an open interval of plus or minus 1 degree, taken across the wrap at 360.
            if(Mathf.DeltaAngle(rotY, transform.localEulerAngles.z) > -1)
            {
                if(Mathf.DeltaAngle(rotY, transform.localEulerAngles.z) < 1)
                {
                    keyController.AddPart(this);
                }
            }
        }
        else if(state == State.RotY)
        {
            if (Mathf.DeltaAngle(rotY, transform.localEulerAngles.y) > -1)
            {
                if (Mathf.DeltaAngle(rotY, transform.localEulerAngles.y) < 1)
                {
                    keyController.AddPart(this);
                }
            }
        }
    }
}
