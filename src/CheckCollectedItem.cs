/*
 * Checks, whenever the player enters the trigger, whether any of neededItems has been collected.
 * If none has, it shows activatedObject and the listed objects, but only on the first such entry.
 * Once any one is collected, each later entry hides every listed object.
 */
using UnityEngine;

using System.Collections.Generic;

public class CheckCollectedItem : MonoBehaviour
{
    public GameObject activatedObject;

    private bool objectActivated;

    public List<int> neededItems = new List<int>();
    public List<GameObject> dectivatedObject = new List<GameObject>();

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            if(!CheckCollected())
            {
                if (!objectActivated)
                {
                    activatedObject.SetActive(true);
                    objectActivated = true;

                    if(dectivatedObject != null)
                    {
                        foreach (var go in dectivatedObject)
                        {
                            if(!go.activeInHierarchy)
                            {
                                go.SetActive(true);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var go in dectivatedObject)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns true if at least one id is collected, not only when all are; an empty list gives
    /// false.
    /// </summary>
    private bool CheckCollected()
    {
        bool res = false;
        foreach (var itemId in neededItems)
        {
            if(ItemsDB._instance.CheckCollectedItem(itemId))
            {
                res = true;
            }
        }
        return res;
    }
}
