/*
 * Holds the data and reactions of a pickable object. Start caches optional sibling components,
 * removes the object if ItemsDB already lists it as collected, and gathers ItemPart colliders from
 * its descendants, switching them off. HitItem is the pickup path: it loads the text, handles
 * masks while the eye mask is worn, hands the object to ItemsController and fires hit-time
 * effects. PutDownItem fires the put-down effects. Each delayed activation and each objective
 * fires at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeField] public bool playPlot;
    [SerializeField] public Plot plot;

    public bool toTake;
    public AudioClip takeClip;
    public Collider itemTextCollider;

    [SerializeField] public bool haveText;

    public bool toUse;

    [Header("ActivatedObject")]
    [SerializeField] public GameObject activatedObject;
    /// <summary>
    /// Seconds between the event chosen by state and activatedObject being switched on.
    /// </summary>
    [SerializeField] public float timeToActive;

    public enum ActiveState
    {
        onPutDown,
        onHit
    }
    public ActiveState state;

    [SerializeField]public int id = -1;

    public Sprite sprite;

    private bool activated;

    /// <summary>
    /// Filled only when haveText is true: from ItemsDB texts in Start, or from DataContainer or
    /// ItemsDB in HitItem. id is the index in every case.
    /// </summary>
    public string item_text = string.Empty;

    private Objective objective;

    public int directionX = 1;
    public int directionY = 1;
    public float distanceFromScreen = 1.2f;
    [SerializeField]
    public Vector3 addedRotation = new Vector3(0f, 0f, 0f);

    private IsMask isMask;

    public Telephone GetTelephone
    {
        get { return telephone; }
    }

    public IsMask GetMask
    {
        get { return isMask; }
        set { isMask = value; }
    }

    private Telephone telephone;

    public List<GameObject> children = new List<GameObject>();

    void Start()
    {
        if (haveText && ItemsDB._instance != null)
        {
            item_text = ItemsDB._instance.texts[id];
        }

        if (GetComponent<Objective>())
        {
            objective = GetComponent<Objective>();
        }

        if (GetComponent<IsMask>())
        {
            isMask = GetComponent<IsMask>();
        }

        if(parentRigidbody == null && transform.parent != null && transform.parent.GetComponent<Rigidbody>())
        {
            parentRigidbody = transform.parent.GetComponent<Rigidbody>();
        }

        if(GetComponent<Telephone>())
        {
            telephone = GetComponent<Telephone>();
        }

        if(GetComponent<Plot>())
        {
            plot = GetComponent<Plot>();
        }

        if(ItemsDB._instance != null && ItemsDB._instance.collectedItems.Contains(id))
        {
            // Unity defers Destroy to the end of the frame, so the rest of Start still runs for an
            // already collected item.
            Destroy(gameObject);
        }

        if (transform.parent != null)
        {
            // An Item nested under another Item disables itself and keeps its existing tag; only
            // top-level items are tagged Item.
            if(transform.parent.GetComponent<Item>())
            {
                enabled = false;
            }
            else
            {
                tag = "Item";
            }
        }
        else
        {
            tag = "Item";
        }

        // Searches children, grandchildren and great-grandchildren for ItemPart components; the
        // object itself and deeper levels are not searched.
        for (int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i) != null)
            {
                if (transform.GetChild(i).GetComponent<ItemPart>())
                {
                    itemParts.Add(transform.GetChild(i).GetComponent<ItemPart>());
                }

                for (int j = 0; j < transform.GetChild(i).childCount; j++)
                {
                    if (transform.GetChild(i).GetChild(j).GetComponent<ItemPart>())
                    {
                        itemParts.Add(transform.GetChild(i).GetChild(j).GetComponent<ItemPart>());
                    }

                    for (int k = 0; k < transform.GetChild(i).GetChild(j).childCount; k++)
                    {
                        if (transform.GetChild(i).GetChild(j).GetChild(k).GetComponent<ItemPart>())
                        {
                            itemParts.Add(transform.GetChild(i).GetChild(j).GetChild(k).GetComponent<ItemPart>());
                        }
                    }
                }
            }
        }

        EnableItemParts(false);
    }

    public void EnableItemParts(bool enable)
    {
        foreach (var itemPart in itemParts)
        {
            itemPart.EnableCollider(enable);
        }
    }

    /// <summary>
    /// Keeps a removed part from being touched by later EnableItemParts calls.
    /// </summary>
    public void RemoveItemPart(ItemPart itemPart)
    {
        if (itemParts.Contains(itemPart))
        {
            itemParts.Remove(itemPart);
        }
    }

    public void HitItem()
    {
        if (haveText && DataContainer._instance != null)
        {
            item_text = DataContainer._instance.ItemsTexts[id];
        }
        else if(haveText && DataContainer._instance == null)
        {
            item_text = ItemsDB._instance.texts[id];
        }

        if (GetComponent<IsMask>())
        {
            isMask = GetComponent<IsMask>();
            // A normal or terror mask hit while the eye mask is worn only takes the eye mask off
            // and re-enables player actions; the item itself is not taken on this hit.
            if (isMask.type == IsMask.Type.terrorMask || isMask.type == IsMask.Type.normal)
            {
                if (EyeMaskController._instance.dressed)
                {
                    EyeMaskController._instance.ToggleMask();
                    EyeMaskController._instance.enablePlayerActions = true;
                    return;
                }
            }
        }
        ItemsController._instance.SetDistanceFromScreen = distanceFromScreen;
        ItemsController._instance.SetItem(gameObject);

        // Only the first child is checked for a CardItem.
        if (transform.childCount > 0 && transform.GetChild(0).GetComponent<CardItem>())
        {
            ItemsController._instance.cardController = transform.GetChild(0).GetComponent<CardItem>().cardContoller;
        }

        // activated is shared with PutDownItem, so activatedObject is scheduled at most once per
        // component.
        if (state == ActiveState.onHit && activatedObject != null && !activated)
        {
            Invoke(nameof(ActivateObject), timeToActive);
            activated = true;
        }

        // Objectives not marked main complete on the first hit; main ones complete on put-down in
        // PutDownItem.
        if (objective != null && !objective.mainObjective)
        {
            objective.OnItem();
            objective = null;
        }
    }

    public void PutDownItem()
    {
        if(objective != null && objective.mainObjective)
        {
            objective.OnItem();
            objective = null;
        }

        if (state == ActiveState.onPutDown)
        {
            if (activatedObject != null && !activated)
            {
                Invoke(nameof(ActivateObject), timeToActive);
                activated = true;
            }

            // The tip is only shown for items set to activate on put-down.
            if (GetComponent<TipController>())
            {
                GetComponent<TipController>().SetTip(2f);
            }
        }
    }

    private void ActivateObject()
    {
        activatedObject.SetActive(true);
    }

    public Rigidbody parentRigidbody;
    public ItemPart connectedItemPart;

    /// <summary>
    /// Filled once in Start and empty before it.
    /// </summary>
    private List<ItemPart> itemParts = new List<ItemPart>();
}
