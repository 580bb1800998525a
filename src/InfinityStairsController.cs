/*
 * Makes a staircase of three segments seem endless. When the player enters a segment, the segment
 * after it (wrapping from the last to the first) is moved addedYPos above it, the one left behind
 * is hidden, and a plate-place object follows the player. StairsSegment triggers drive this
 * through ToggleObjects, and the previous segment's trigger is re-armed so it can fire on a later
 * loop. SetNormalStairs ends the loop by blocking all triggers and stacking the remaining segments
 * above the current one.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfinityStairsController : MonoBehaviour
{
    public static InfinityStairsController _instance;

    public Transform platePlaceObject;
    public GameObject startHoll;
    public GameObject endHoll;

    /// <summary>
    /// Indexed from zero, while each StairsSegment's segmentNumber starts at one.
    /// </summary>
    public StairsSegment[] segments = new StairsSegment[3];
    public float addedYPos = 26.716f;

    /// <summary>
    /// Zero-based index of the segment the player is on; -1 until a segment has been entered.
    /// </summary>
    private int currentSegmentNumber = -1;
    private GameObject previousSegment;

    private int previousID = -1;

    [Header("Crowling cultist")]
    public List<GameObject> crawlingCultists = new List<GameObject>();
    private GameObject previousCrawlingCultist;
    private int crawlingCultistId = 0;

    void Start()
    {
        _instance = this;
    }

    private void MovePlatePlace(StairsSegment stairsSegment)
    {
        platePlaceObject.SetParent(stairsSegment.myTransform);
        platePlaceObject.localPosition = stairsSegment.platePlaceSpawnPoint.localPosition;
    }

    /// <summary>
    /// Example: entering the segment numbered 3 sets currentSegmentNumber to 2. segmentId 3 is past
    /// the end and wraps to 0, so segment 0 is placed 26.716 units above segment 2.
    /// </summary>
    private void MoveSegment(StairsSegment stairsSegment)
    {
        if (previousSegment != null)
        {
            previousSegment.SetActive(false);

            // Re-arms the trigger of the segment left behind, which its own entry had blocked.
            if(previousID != -1)
            {
                segments[previousID].triggerBlockade = false;
            }
        }

        currentSegmentNumber = stairsSegment.segmentNumber - 1;

        int segmentId = currentSegmentNumber + 1;

        if (segmentId > segments.Length - 1)
        {
            segmentId = 0;
        }

        if (!segments[segmentId].myTransform.gameObject.activeInHierarchy)
        {
            segments[segmentId].myTransform.gameObject.SetActive(true);
        }

        MoveSegment(segmentId);

        // StairsSegment sets myTransform to its parent, so this is the same object as that
        // segment's myTransform.
        previousSegment = segments[currentSegmentNumber].transform.parent.gameObject;
        previousID = currentSegmentNumber;

        // Each entry into the segment numbered 1 shows the next crawling cultist and hides the
        // previous one, until the list runs out.
        if (stairsSegment.segmentNumber == 1 && crawlingCultistId < crawlingCultists.Count)
        {
            if (previousCrawlingCultist != null)
            {
                previousCrawlingCultist.SetActive(false);
            }

            crawlingCultists[crawlingCultistId].SetActive(true);
            previousCrawlingCultist = crawlingCultists[crawlingCultistId];
            crawlingCultistId++;
        }
    }

    public void ToggleObjects(int segmentNumber)
    {
        if (startHoll.activeInHierarchy)
        {
            startHoll.SetActive(false);
        }

        MovePlatePlace(segments[segmentNumber]);
        MoveSegment(segments[segmentNumber]);
    }


    private void MoveSegment(int segmentId)
    {
        segments[segmentId].myTransform.position = segments[currentSegmentNumber].myTransform.position + new Vector3(0f, addedYPos, 0f);
    }

    public void SetNormalStairs()
    {
        if (endHoll != null)
        {
            endHoll.SetActive(true);
        }

        foreach (var segment in segments)
        {
            segment.triggerBlockade = true;
        }

        // Hides every segment except the current one, then the next loop re-shows each later index
        // and stacks it above the one before. With the player on index 0, segment 1 goes above 0
        // and 2 above 1; on the last index the second loop does nothing.
        for (int i = 0; i < segments.Length; i++)
        {
            if(currentSegmentNumber != i)
            segments[i].myTransform.gameObject.SetActive(false);
        }

        for (int i = currentSegmentNumber + 1; i < segments.Length; i++)
        {
            if (!segments[i].myTransform.gameObject.activeInHierarchy)
            {
                segments[i].myTransform.gameObject.SetActive(true);
            }

            MoveSegment(i);
            currentSegmentNumber = i;
        }
    }
}
