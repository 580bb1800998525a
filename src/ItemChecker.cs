/*
 * One second after Start, checks once whether the item was collected at some point but is no
 * longer owned. If so, it shows activatedObject and hides deactivatedObject; an itemId of -1 skips
 * the check.
 */
using UnityEngine;

public class ItemChecker : MonoBehaviour
{
    public GameObject activatedObject;
    public GameObject deactivatedObject;
    public int itemId = -1;

    private void Start()
    {
        Invoke(nameof(Check), 1f);
    }

    private void Check()
    {
        if (itemId != -1 && ItemsDB._instance.CheckCollectedItem(itemId) && !ItemsDB._instance.CheckOwnedItem(itemId))
        {
            if(activatedObject != null)
            {
                activatedObject.SetActive(true);
            }

            if(deactivatedObject != null)
            {
                deactivatedObject.SetActive(false);
            }
        }
    }
}
