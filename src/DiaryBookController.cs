/*
 * Coordinates page turning for the diary. Each page hit calls CurrentCollider, which works out the
 * previous and next pages, collects their colliders and points the held Item's text collider at
 * the next page. ToggleColliders later re-enables only those collected colliders. On enabling, it
 * also shows the next page's text and completes that page's objective once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiaryBookController : MonoBehaviour
{
    public BookElement cover;
    public List<BookElement> bookElements = new List<BookElement>();

    public Item item;

    public AudioSource changePageAudio;

    public Collider currentCollider;

    public List<Collider> colliders = new List<Collider>();

    public int prev = -1;
    public int next = -1;

    private void Start()
    {
        SetItemAction();
    }

    /// <summary>
    /// Completes the first element's objective once; clearing the reference stops a second call
    /// from firing it again.
    /// </summary>
    public void EnableColliders()
    {
        if(bookElements[0].objective != null)
        {
            bookElements[0].objective.OnItem();
            bookElements[0].objective = null;
        }
    }

    public void ToggleColliders(bool enable)
    {
        foreach (var col in colliders)
        {
            col.enabled = enable;
        }
        // next serves both as an index into bookElements and as a pageId, so pageIds are expected
        // to match list positions.
        if (enable && next != -1 && next < bookElements.Count && bookElements[next].textId != -1)
        {
            ItemPanelContoller._instance.SetText(ItemsDB._instance.texts[bookElements[next].textId]);
            if(bookElements[next].objective != null)
            {
                bookElements[next].objective.OnItem();
                bookElements[next].objective = null;
            }
        }
    }

    public void SetAudio()
    {
        changePageAudio.PlayOneShot(changePageAudio.clip, changePageAudio.volume);
    }

    public void CurrentCollider(int id, bool second)
    {
        // On the last page a forward turn leaves no next page.
        colliders.Clear();
        prev = -1;
        next = -1;

        // Example with four pages: hitting page 1 forward gives prev 1, next 2; hitting it back
        // gives prev 0, next 1. On page 3, the last, a back turn also sets item.id to 3.
        if(id == bookElements.Count - 1)
        {
            if(second)
            {
                prev = id - 1;
                next = id;
            }
            else
            {
                prev = id;
            }
            if(next != -1)
            {
                item.id = next;
            }
        }
        else if(second)
        {
            prev = id - 1;
            next = id;
        }
        else
        {
            prev = id;
            next = id + 1;
        }

        // Every element's collider is switched off here; only the prev and next colliders are kept
        // in colliders for ToggleColliders to turn back on.
        foreach (var bookElement in bookElements)
        {
            bookElement.myCollider.enabled = false;

            if(bookElement.pageId == prev || bookElement.pageId == next)
            {
                colliders.Add(bookElement.myCollider);
            }
        }

        if(next != -1 && next < bookElements.Count)
        {
            currentCollider = bookElements[next].myCollider;
            item.itemTextCollider = currentCollider;
            if (bookElements[next].textId != -1)
           {
               ItemsController._instance.StartDetectingText();
           }
           else
           {
               ItemsController._instance.StopDetectingText();
           }
        }

        // Handles a forward turn on the last page, where no next page exists, by stopping text
        // detection.
        if (next == -1)
        {
            ItemsController._instance.StopDetectingText();
        }
    }

    private void SetItemAction()
    {
    }

    private void StopText()
    {
        item.itemTextCollider = null;
        ItemsController._instance.StopDetectingText();
        ItemPanelContoller._instance.EnableItemTextPanel(false);
    }
}
