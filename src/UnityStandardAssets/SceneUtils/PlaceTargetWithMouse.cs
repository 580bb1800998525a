/*
 * On a left click, casts a ray from the main camera through the cursor and moves this object to
 * the hit point, raised surfaceOffset along the surface normal. For example, flat ground at y=0
 * gives y=1.5. It then sends SetTarget with its transform to setTargetOn, if assigned.
 */
using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        // access this to place the target on a hit
        public GameObject setTargetOn;
        public float surfaceOffset = 1.5f;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                var cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(cameraRay, out hit))
                {
                    transform.position = hit.point + hit.normal * surfaceOffset;
                    if (setTargetOn != null)
                    {
                        setTargetOn.SendMessage("SetTarget", transform);
                    }
                }
            }
        }
    }
}
