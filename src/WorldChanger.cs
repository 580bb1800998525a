/*
 * Swaps the dark world for the normal one once the player has entered this trigger and neither
 * target1 nor target2 lies inside the main camera's view frustum. Update checks this every frame.
 * HideDarkWorld deactivates darkWorld, activates every normalWorld object and destroys this
 * component, so the swap happens only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldChanger : MonoBehaviour
{
    [Header("Worlds")]
    public GameObject darkWorld;
    public List<GameObject> normalWorld = new List<GameObject>();

    [Header("Colliders")]
    public Collider target1;
    public Collider target2;

    private bool canSeeBlockade = true;

    private void Update()
    {
        if (!I_Can_See() && !canSeeBlockade)
        {
            HideDarkWorld();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            canSeeBlockade = false;
        }
    }

    private bool I_Can_See()
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

        // Only bounding boxes are tested against the frustum, so a target hidden behind walls but
        // inside the view still counts as seen.
        if (!GeometryUtility.TestPlanesAABB(planes, target1.bounds) && !GeometryUtility.TestPlanesAABB(planes, target2.bounds))
        {
            return false;
        }

        return true;
    }

    private void HideDarkWorld()
    {
        darkWorld.SetActive(false);
        foreach (GameObject world in normalWorld)
        {
            world.SetActive(true);
        }

        canSeeBlockade = true;
        Destroy(this);
    }
}
