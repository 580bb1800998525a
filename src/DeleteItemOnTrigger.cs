/*
 * When the player enters, removes the configured item from the item panel and from ItemsDB if the
 * player owns it; an itemID of -1 turns this off.
 */
using UnityEngine;

public class DeleteItemOnTrigger : MonoBehaviour
{
    public int itemID = -1;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            if (itemID != -1 && ItemsDB._instance.CheckOwnedItem(itemID))
            {
                ItemPanelContoller._instance.DestroyTakedItem(itemID);
                ItemsDB._instance.RemoveItem(itemID);
            }
        }
    }
}
