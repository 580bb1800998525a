/*
 * Marks a level checkpoint. The first time an object tagged Player enters its trigger, it saves
 * progress under its id and becomes the level's current checkpoint. Two helper methods apply its
 * inspector lists: one sets LoadAssets unload flags and the other switches GameObjects on or off,
 * and both skip null entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public Transform playerTransform;
    [HideInInspector]
    public bool triggerEntered;
    public int id = -1;
    public bool normalWorld = true;
    public List<GameObject> toggleObjects = new List<GameObject>();
    [Header("Const")]
    public List<GameObject> enableObj = new List<GameObject>();
    public List<GameObject> disableObj = new List<GameObject>();

    public List<LoadAssets> unloadedAtStart = new List<LoadAssets>();
    public List<LoadAssets> loadedAtStart = new List<LoadAssets>();

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !triggerEntered)
        {
            GameManager._instance.SaveGameDataByCheckpoint(id);
            LevelManager._instance.currentCheckpointId = id;
            // Latched so later entries neither save again nor move the current checkpoint back.
            triggerEntered = true;
        }
    }

    public void ToggleLoadedAssets()
    {
        foreach(var a in unloadedAtStart)
        {
            if(a != null)
            {
                // Only the flag is set here; this method loads and unloads nothing.
                a.unloadAtStart = true;
            }
        }

        foreach (var a in loadedAtStart)
        {
            if (a != null)
            {
                a.unloadAtStart = false;
            }
        }
    }

    public void ToggleConstObjects()
    {
        foreach(var obj in enableObj)
        {
            if(obj != null)
            {
                obj.SetActive(true);
            }
        }

        foreach (var obj in disableObj)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
    }
}
