/*
 * Swaps the cursor to a hand while the mouse hovers this object and back to normal on exit, but
 * only when the player stands within distance of it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangingWorld : MonoBehaviour {

    public GameObject player;
    public bool goDown = false;
    [Header("Dystans gracz-punktPrzejścia")]
    public float distance = 3f;
  
 
    void OnMouseDown()
    {
       

   
    }

    void OnMouseEnter()
    {
        float distanceToObject = Vector3.Distance(player.transform.position, transform.position);

        // A player farther away, e.g. 5 units with the default distance of 3, leaves the cursor
        // untouched.
        if (distanceToObject <= distance)
        {
           
            CursorController._instance.SetHandMoveCursor();

        }
    }
    void OnMouseExit()
    {
        float distanceToObject = Vector3.Distance(player.transform.position, transform.position);

        if (distanceToObject <= distance)
        {
            CursorController._instance.SetNormalCursor();
        }
    }
}
