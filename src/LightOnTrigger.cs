/*
 * Turns on a set of lights after the player has stayed in the trigger for timeToActiveLight
 * seconds. It can also turn them off again after timeToDisactiveLightController seconds. Start
 * caches each light's LightController and its first two children, so each light needs at least two
 * children. Activation and deactivation each toggle the lights, the controllers and the two child
 * meshes together.
 */
using System.Collections.Generic;

using UnityEngine;

public class LightOnTrigger : MonoBehaviour
{
    public List<Light> activedLights = new List<Light>(); //swiatło do aktywacji
    private List<LightController> lightControllers = new List<LightController>();

    private List<GameObject> activatedMesh = new List<GameObject>();
    private List<GameObject> disactivatedMesh = new List<GameObject>();

    bool triggerBlockade = false;
    public float timeToActiveLight = 3f;
    private float time = 0;
    public float timeToDisactiveLightController = 4f;

    void Start()
    {
        for (int i = 0; i < activedLights.Count; i++)
        {
            lightControllers.Add(activedLights[i].GetComponent<LightController>());
            activatedMesh.Add(activedLights[i].transform.GetChild(0).gameObject);
            disactivatedMesh.Add(activedLights[i].transform.GetChild(1).gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Leaving before the threshold resets the timer. Once the lights have fired, the blockade
        // stops both the counting and the resetting.
        if (other.tag == "Player")
            if (!triggerBlockade)
            {
                time += Time.deltaTime;
                // The test is strictly greater: with 3 s, the lights come on at the first stay
                // callback after 3 s inside.
                if (time > timeToActiveLight)
                {
                    ActiveLights();
                    triggerBlockade = true;
                }
            }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            if (!triggerBlockade)
                time = 0;
    }

    void ActiveLights()
    {
        foreach (Light light in activedLights)
        {
            light.enabled = true;
        }
        foreach (LightController lightcontroller in lightControllers)
        {
            lightcontroller.enabled = true;
        }
        foreach (GameObject mesh in activatedMesh)
        {
            // Child 0 is shown when the first light is inactive and child 1 when it is active.
            // With an empty list these loops never run, so index 0 is never read.
            mesh.SetActive(!activedLights[0].isActiveAndEnabled);
        }
        foreach (GameObject mesh in disactivatedMesh)
        {
            mesh.SetActive(activedLights[0].isActiveAndEnabled);
        }

        // A value of zero or below leaves the lights on for good.
        if(timeToDisactiveLightController > 0)
        {
            Invoke("DisactiveLightController", timeToDisactiveLightController);
        }
    }

    void DisactiveLightController()
    {
        foreach (Light light in activedLights)
        {
            light.enabled = false;
        }
        foreach (LightController lightcontroller in lightControllers)
        {
            lightcontroller.enabled = false;
            // A disabled component still runs its invokes, so the switching chain is stopped too.
            lightcontroller.CancelInvoke("Switch");
        }
        foreach (GameObject mesh in activatedMesh)
        {
            mesh.SetActive(!activedLights[0].isActiveAndEnabled);
        }
        foreach (GameObject mesh in disactivatedMesh)
        {
            mesh.SetActive(activedLights[0].isActiveAndEnabled);
        }
    }
}
