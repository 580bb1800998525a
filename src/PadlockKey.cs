/*
 * Drives one wheel of a combination padlock. Each Move turns it 90 degrees about X at 120 degrees
 * per second, which takes about 0.75 s per step, and advances currentNumber through 1 to 4. When a
 * turn ends, it asks toolboxController to check the solution, so the combination is read only
 * after the wheel stops.
 */
using UnityEngine;

public class PadlockKey : MonoBehaviour
{
    public ToolboxController toolboxController;

    private bool isMoving; 

    /// <summary>
    /// xRot is tracked here instead of being read back from the transform, so it keeps falling (0,
    /// -90, -180 and so on) without Euler wraparound breaking the end test.
    /// </summary>
    private float xRot;
    private float xTarget;

    public int currentNumber;
    public int correctNumber;

    private AudioSource audioSource;

    private void Start()
    {
        xRot = transform.localEulerAngles.x;
        transform.localEulerAngles = new Vector3(xRot, 180f, -180f);
    }

    public void Move()
    {
        // Clicks made during a turn are ignored, so a step is never lost or doubled.
        if (!isMoving)
        {
            xTarget = xRot - 90;

            // Example: 3 becomes 4, and 4 wraps back to 1.
            if (currentNumber == 4)
            {
                currentNumber = 1;
            }
            else
            {
                currentNumber += 1;
            }

            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
                audioSource.enabled = true;
            }

            audioSource.Play();

            isMoving = true;
        }
    }


    private void Update()
    {
        if (isMoving)
        {
            xRot = Mathf.MoveTowards(xRot, xTarget, Time.deltaTime * 120f);
            transform.localEulerAngles = new Vector3(xRot, 180f, -180f);

            // The 0.05 margin ends the turn once MoveTowards lands on the target.
            if (xRot <= xTarget + 0.05f)
            {
                toolboxController.CheckSolution();

                isMoving = false;
            }

        }
    }
}
