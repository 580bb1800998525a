/*
 * Enables one list of objects and disables another, either at Start, on the Player's first entry,
 * or when LevelManager replays saved state; each run records id and atStartAfterSavings in
 * GameManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleObjects : MonoBehaviour
{
    public bool atStart;
    public bool atStartAfterSavings;

    public bool actionUsed;

    [Header("Objects")]
    public List<GameObject> toEnableObjects = new List<GameObject>();
    public List<GameObject> toDisableObjects = new List<GameObject>();

    [Header("Savings")]
    public int id = -1;

    private void Start()
    {
        if (atStart)
        {
            Toggle();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !actionUsed)
        {
            Toggle();
        }
    }

    // function that toggle objects
    public void Toggle()
    {
        // save the action
        GameManager._instance.AddToggledObjects(id, atStartAfterSavings);

        // Enabling runs before disabling, so an object that appears in both lists ends up
        // inactive.
        foreach (GameObject g in toEnableObjects)
        {
            g.SetActive(true);
        }

        foreach (GameObject g in toDisableObjects)
        {
            g.SetActive(false);
        }

        // Once this flag is set the trigger no longer fires; LevelManager also sets it directly.
        actionUsed = true;
    }
}
