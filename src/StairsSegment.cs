/*
 * A trigger on one stairs segment that tells InfinityStairsController, by zero-based index, when
 * the player enters. triggerBlockade makes it fire once until the controller re-arms it after the
 * player moves on. myTransform is the parent that gets moved and hidden.
 */
using UnityEngine;

public class StairsSegment : MonoBehaviour
{
    public int segmentNumber = -1;

    public Transform platePlaceSpawnPoint;

    [HideInInspector] public Transform myTransform;
    public bool triggerBlockade;

    private void Start()
    {
        myTransform = transform.parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !triggerBlockade)
        {
            InfinityStairsController._instance.ToggleObjects(segmentNumber - 1);
            triggerBlockade = true;
        }
    }
}
