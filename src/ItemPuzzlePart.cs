/*
 * Rotates and moves a puzzle piece by a fixed offset on each hit, and reports to its ItemPuzzle
 * whether the piece ended aligned. FixedUpdate runs the lerp, and when it ends it adds or removes
 * the piece from the puzzle's solved set.
 */
using UnityEngine;

public class ItemPuzzlePart : MonoBehaviour
{
    public ItemPuzzle itemPuzzle;

    public enum CursorType
    {
        take,
        move,
        padlock,
        hand
    };
    public CursorType cursorType;

    [Header("Added Transform")]
    public Vector3 addedRot = new Vector3(0, 0, 0);
    public Vector3 addedPos = new Vector3(0, 0, 0);
    bool isLerping;
    float timeStartedLerping;
    Quaternion rotTarget;
    Vector3 posTarget;
    float timeTakenDuringLerp = 1f;
    Vector3 startRot;
    Vector3 startPos;

    [Header("Puzzle Solved")]
    public float rotZ;
    
    
    void Start()
    {

    }

    public void HitItem()
    {
        
        // Hits are ignored mid-lerp. Each accepted hit offsets from the current pose, so with
        // addedRot z of 90 the piece goes 90, 180, 270 and then back to 0.
        if (!isLerping)
        {
            startRot = transform.localEulerAngles;
            startPos = transform.localPosition;

            rotTarget.eulerAngles =
            new Vector3(startRot.x + addedRot.x, startRot.y + addedRot.y, startRot.z + addedRot.z);

            posTarget = new Vector3(startPos.x + addedPos.x, startPos.y + addedPos.y, startPos.z + addedPos.z);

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


            transform.localRotation = Quaternion.Lerp(transform.localRotation, rotTarget, percentageComplete / 2);

            transform.localPosition = Vector3.Lerp(transform.localPosition, posTarget, percentageComplete / 2);


            // The lerp stops at 0.85 s. Only a rotZ of 0 is checked; any other value leaves the
            // puzzle count unchanged.
            if (percentageComplete >= 0.85f)
            {
                isLerping = false;

                if (rotZ == 0)
                {
                    // localEulerAngles.z lies in [0, 360), so this accepts anything within one
                    // degree of zero on either side of the wrap.
                    if (transform.localEulerAngles.z > rotZ - 1 && transform.localEulerAngles.z < rotZ + 1)
                    {
                        itemPuzzle.AddPart(this);
                        
                    }
                    else if (transform.localEulerAngles.z > 359 && transform.localEulerAngles.z < 360)
                    {
                        itemPuzzle.AddPart(this);
                    }
                    else
                    {
                        itemPuzzle.RemovePart(this);
                    }
                }
            }
        }
    }
}
