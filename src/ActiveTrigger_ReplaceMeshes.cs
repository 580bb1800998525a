/*
 * When the player enters the trigger, or once at start if atStart is set, every object in
 * activatedObject is switched on and every object in deactivatedObject is switched off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveTrigger_ReplaceMeshes : MonoBehaviour
{
    public List<GameObject> activatedObject;
    public List<GameObject> deactivatedObject;
    public bool atStart;
    /// <summary>
    /// Set after the first player entry, so later entries do nothing.
    /// </summary>
    bool triggerBlockade;

    private void Start() {
        if (atStart)
        {
            SetAction();
            Destroy(this);

        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag =="Player" && !triggerBlockade)
        {
            SetAction();
            triggerBlockade = true;

        }
    }

    void SetAction() {
        foreach (GameObject go in activatedObject)
        {
            go.SetActive(true);

        }

        foreach (GameObject go in deactivatedObject)
        {
            go.SetActive(false);
        }
    }

}
