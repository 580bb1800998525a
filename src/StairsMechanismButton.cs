/*
 * A dial on a stairs mechanism that turns 90 degrees about its local z axis when clicked. It then
 * reads its resulting world y angle as one of four symbols and asks its mechanism to recheck the
 * floor. It registers itself with the mechanism in Awake, and a turn cannot be restarted until the
 * current one ends.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class StairsMechanismButton : MonoBehaviour
{
    public StairsMechanism stairMechanism;

    /// <summary>
    /// Holds a Mechasim.CorrectSymbol value as an int; -1 until CheckPosition first runs.
    /// </summary>
    [HideInInspector] public int positionNumber = -1;

    private float zRot;
    private float zRotTarget;

    private bool isRotating;

    private AudioSource audioSource;

    private float rotationSpeed = 1f;

    private Quaternion rotTarget;

    // Lerp start rotation
    private Vector3 startRot;

    // Time when the movement started.
    private float timeStartedLerping;

    // Total time in seconds it should take to lerp from startRot to rotTarget
    private float timeTakenDuringLerp = 1f;

    private Collider myCollider;

    private void Awake()
    {
        if(stairMechanism != null)
        {
            stairMechanism.AddButton(this);
        }
    }

    void Start()
    {
        CheckPosition();
        zRot = transform.localEulerAngles.z;
        audioSource = GetComponent<AudioSource>();
        myCollider = GetComponent<Collider>();
    }

    void FixedUpdate()
    {
        Rotating();
    }

    public void Rotate()
    {
        if (!isRotating)
        {
            audioSource.Play();
            timeStartedLerping = Time.time;
            startRot = transform.localEulerAngles;
            // The target is built from the angles at click time, so each click adds a further 90
            // degrees.
            rotTarget.eulerAngles = new Vector3(startRot.x, startRot.y, startRot.z + 90f);
            isRotating = true;
        }
    }

    private void Rotating()
    {
        if (isRotating)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // Each step lerps from the current rotation, with t growing by elapsed time over
            // timeTakenDuringLerp and divided by rotationSpeed, so the dial eases toward
            // rotTarget.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, rotTarget, (percentageComplete / rotationSpeed));

            // The turn counts as finished after half of timeTakenDuringLerp, 0.5 seconds with the
            // defaults. Only then is the symbol read and the set checked.
            if (percentageComplete >= 0.5f)
            {
                isRotating = false;
                CheckPosition();
                stairMechanism.CheckSet();
            }
        }
    }

    private void CheckPosition()
    {
        // World y ranges: [80, 170) is tree, [170, 260) constellation, [260, 350) monster, and
        // anything else, such as 10 or 355, sword. Example: a y of 95 gives tree, stored as 3.
        if(transform.eulerAngles.y >= 80 && transform.eulerAngles.y < 170)
        {
            positionNumber = (int)Mechasim.CorrectSymbol.tree;
        }
        else if (transform.eulerAngles.y >= 170 && transform.eulerAngles.y < 260)
        {
            positionNumber = (int)Mechasim.CorrectSymbol.constellation;
        }
        else if (transform.eulerAngles.y >= 260 && transform.eulerAngles.y < 350)
        {
            positionNumber = (int)Mechasim.CorrectSymbol.monster;
        }
        else
        {
            positionNumber = (int)Mechasim.CorrectSymbol.sword;
        }
    }

    public void EnableButton(bool enable)
    {
        // The mechanism's Start may call this before this button's Start has cached the collider,
        // so the collider is fetched on demand.
        if(myCollider == null)
        {
            myCollider = GetComponent<Collider>();
        }

        myCollider.enabled = enable;
    }
}
