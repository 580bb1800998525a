using System.Collections.Generic;
using UnityEngine;

/* sole responsibility: when player is moving deactivate back observation arrow 
*  and active next room
*  reactivate back room after going through the room again*/ 
public class BackToScene : MonoBehaviour
{
    public Transform player, playerTransform;
    public List<GameObject> deactivatedObjects = new List<GameObject>();
    public List<GameObject> activatedObjects = new List<GameObject>();


    void Awake()
    {
    }


    public bool SecondTime()
    {
        // This always returns true.
        return true;
    }


    void ChangeTransform()
    {

    }


    void ChangeObjects()
    {
        // Deactivation runs before activation, so an object in both lists ends up active.
        foreach(var deactivatedObject in deactivatedObjects)
            deactivatedObject.SetActive(false);

        foreach(var activatedObject in activatedObjects)
            activatedObject.SetActive(true);
    }
}
