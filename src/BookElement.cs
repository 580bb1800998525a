/*
 * One piece of a diary book. Hitting the cover moves the whole book into the player's hands and
 * opens it. Hitting a page turns it forward and back on alternate hits. Pages report each turn to
 * the shared DiaryBookController, which picks the colliders and text for the pages around the
 * turn. Every element fires its triggers on its own animator list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookElement : MonoBehaviour
{
    public enum Type
    {
        cover,
        page
    };

    public Type type;
    public GameObject pivot;
    public Collider myCollider;

    private bool second;

    public int pageId;

    public DiaryBookController controller;

    public int textId = -1;

    public List<Animator> animators = new List<Animator>();

    public Objective objective;

    private Transform startPivot;

    private Quaternion startQuaternion;

    public GameObject bookElements;

    /// <summary>
    /// Both branches go on to read controller.transform, so controller must be assigned on covers
    /// and pages alike.
    /// </summary>
    void Start()
    {
        if(type == Type.page)
        {
            myCollider = GetComponent<Collider>();
        }
        else if (type == Type.cover)
        {
            startPivot = controller.transform;
        }

        startQuaternion = controller.transform.rotation;
    }

    public void EnablePages()
    {
        foreach (var animator in animators)
        {
            animator.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// For a page, the first hit passes second as false (forward turn, Move trigger) and the next
    /// passes true (back turn, Close trigger). second flips after every hit, so the state carries
    /// from one hit to the next.
    /// </summary>
    public void Hitted()
    {
        if(type == Type.page)
        {
            controller.CurrentCollider(pageId, second);
            if (!second)
            {
                ActiveAnimators("Move");
            }
            else
            {
                ActiveAnimators("Close");
            }
            controller.SetAudio();
            second = !second;
        }
        else
        {
            DeactiveCollider();
            Displacement();
        }
    }

    private void ActiveAnimators(string name)
    {
        foreach (var animator in animators)
        {
            animator.SetTrigger(name);
        }
    }

    public void EnableColliders()
    {
        controller.EnableColliders();
    }

    private void DeactiveCollider()
    {
        myCollider.enabled = false;
    }

    /// <summary>
    /// Re-enables the controller's first element collider, whichever element this component sits
    /// on.
    /// </summary>
    public void EnableColliderFirst()
    {
        controller.bookElements[0].myCollider.enabled = true;
    }

    /// <summary>
    /// Needs textId to be a valid index into ItemsDB texts, which the default of -1 is not. The
    /// book is reparented under pivot before pivot is handed to ItemsController as the held item,
    /// with a saved rotation of Euler (-90, 180, 90).
    /// </summary>
    private void Displacement()
    {
        bookElements.transform.parent = pivot.transform;
        pivot.gameObject.SetActive(true);
        ItemsController._instance.SetItem(pivot.gameObject);
        var q = Quaternion.identity;
        q.eulerAngles = new Vector3(-90f, 180, 90);
        ItemsController._instance.SavedRotation = q;
        ActiveAnimators("Open");
        controller.item = pivot.GetComponent<Item>();
        ItemPanelContoller._instance.SetText(ItemsDB._instance.texts[textId]);
        ItemsController._instance.StartDetectingText();
    }
}
