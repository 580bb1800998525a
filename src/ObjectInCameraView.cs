/*
 * Each frame, tests the target collider's bounds against the main camera's frustum and, the first
 * time they overlap, activates the optional object; seen keeps this one-shot.
 */
using UnityEngine;

public class ObjectInCameraView : MonoBehaviour {

    public GameObject activatedObject;
    public Collider target;
    bool seen;
    
    bool SeeObject()
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        
        // Only the bounds overlap counts, so a target hidden behind other geometry still counts as
        // seen.
        if (!GeometryUtility.TestPlanesAABB(planes, target.bounds))
        {
            return false;
        }

        return true;
    }

    void Update()
    {
        if(SeeObject() && !seen)
        {
            if(activatedObject != null)
            {
                activatedObject.SetActive(true);
            }
            seen = true;
         }
    }
}
