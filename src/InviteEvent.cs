/*
 * Plays a one-time scripted sequence when the player first enters the trigger: an optional dialog
 * and a vignette toward target. Five seconds later comes a take-card arm animation, and two
 * seconds after that the listed items are taken from the inventory. triggerEntered keeps the
 * sequence from running twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class InviteEvent : MonoBehaviour
{
    public DialogTextsController dialogController;

    private bool triggerEntered;

    public Transform target;

    public List<int> neededItems = new List<int>();

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !triggerEntered)
        {
            if(dialogController != null)
            {
                dialogController.ActiveDialog();
            }
            PlotController._instance.StartVignetting(target, 11f, true, false);
            Invoke(nameof(PlayTakeCardAnim), 5f);
            triggerEntered = true;
        }
    }

    private void PlayTakeCardAnim()
    {
        PlotController._instance.isTransforming = false;
        ArmsController._instance.PlayTakeCard();
        Invoke(nameof(RemoveItems), 2f);
    }

    /// <summary>
    /// Only items the player still owns are removed, from both the item panel and ItemsDB.
    /// </summary>
    private void RemoveItems()
    {
        foreach (var itemId in neededItems)
        {
            if (ItemsDB._instance.CheckOwnedItem(itemId))
            {
                ItemPanelContoller._instance.DestroyTakedItem(itemId);
                ItemsDB._instance.RemoveItem(itemId);
            }
        }
    }
}
