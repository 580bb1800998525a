/*
 * At start, enables the ray controller and activeOnStart at once; after five seconds it shows the
 * optional activatedObject and destroys its own GameObject.
 */
using UnityEngine;

public class IsJonathan : MonoBehaviour
{
    public GameObject activeOnStart;
    public GameObject activatedObject;
    public RayController rayController;

    void Start()
    {
        Invoke(nameof(ActiveObject), 5f);
        rayController.enabled = true;
        activeOnStart.SetActive(true);
    }

    private void ActiveObject()
    {
        if(activatedObject != null)
        {
            activatedObject.SetActive(true);
        }

        Destroy(gameObject);
    }
}
