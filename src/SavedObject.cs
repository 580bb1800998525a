/*
 * On the player's first entry, records this object's id and enableObjectOnSavingsLoad in
 * GameManager; when a checkpoint loads, LevelManager sets the object's active state from that
 * bool.
 */
using UnityEngine;

public class SavedObject : MonoBehaviour
{
    [Header("Savings")]
    public int id = -1;

    public bool enableObjectOnSavingsLoad;

    private bool entered;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !entered)
        {
            // save the action
            GameManager._instance.AddToggledObjects(id, enableObjectOnSavingsLoad);
            entered = true;
        }
    }
}
