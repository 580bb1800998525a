/*
 * Lets a clicked object start its Animator, either freely when neededItemId is -1 or by using up
 * an owned item. The cursor choice follows the same rule.
 */
using UnityEngine;

public class AnimatedObject : MonoBehaviour
{
    public int neededItemId = -1;
    public string triggerName = string.Empty;
    public Animator animator;


    public void ChangeCursor()
    {
        // The loupe-style cursor shows only while the animator's object is still inactive and the
        // item is owned; objects that need no item get the hand-move cursor.
        if (!animator.gameObject.activeInHierarchy && ItemsDB._instance.CheckOwnedItem(neededItemId))
            CursorController._instance.SetLoupCursor();
        else
            if (neededItemId == -1)
                CursorController._instance.SetHandMoveCursor();
    }


    public void Hitted()
    {
        if (neededItemId == -1)
        {
            EnableAnimator();
        }
        else
        {
            if (ItemsDB._instance.CheckOwnedItem(neededItemId))
            {
                EnableAnimator();
                RemoveCollectedItem();
            }
        }
    }



    void EnableAnimator()
    {
        animator.gameObject.SetActive(true);
        animator.enabled = true;
        // Turning this collider off stops the object from being hit again.
        GetComponent<Collider>().enabled = false;

        if(triggerName != string.Empty)
            animator.SetTrigger(triggerName);

        
    }

    void RemoveCollectedItem()
    {
        ItemPanelContoller._instance.DestroyTakedItem(neededItemId);
        ItemsDB._instance.RemoveItem(neededItemId);
    }
}
