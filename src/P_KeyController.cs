/*
 * Handles a key puzzle in which, each frame, a ray from the mouse reaching up to 4 units against
 * itemMask drives the cursor, highlights and clicks. Clicking the key slot while owning the needed
 * item removes it from the inventory, shows keyItem and brings in the mover; clicking a part calls
 * its HitItem. Parts report through AddPart and RemovePart, and three parts in place solve the
 * puzzle. The mover's callbacks enable the part colliders on arrival and disable them on return.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class P_KeyController : MonoBehaviour
{
    public static P_KeyController _instance;
    public GameObject solvedObjectActivation;
    public LayerMask itemMask;
    public UniversalMover mover;

    [Header("Puzzle")]
    public Animator animator;
    public GameObject keyItem;
   
    private bool haveKey;
    private bool usedKey;
    private bool solved;

    private int neededItemId = 8;
    private List<P_KeyElement> keys = new List<P_KeyElement>();
    public List<Collider> keysColliders = new List<Collider>();

    Collider myCollider;
    Highlight currentHighlight;

    void Start()
    {
        _instance = this;
        myCollider = GetComponent<Collider>();
        mover.onReachedTarget = EnableColliders;
        mover.onReturn = DisableColliders;
    }

    void Update()
    {
        if (Camera.main != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit rh;

            if (Physics.Raycast(ray, out rh, 4, itemMask))
            {
                // Key slot: the hand cursor appears only while the needed item is owned and
                // keyItem is still hidden.
                if (rh.collider.tag == "LustghaaKey")
                {
                    bool ownsKey = ItemsDB._instance.CheckOwnedItem(neededItemId);
                    if (ownsKey && !keyItem.activeInHierarchy)
                    {
                        CursorController._instance.SetHandMoveCursor();
                        if (Input.GetMouseButtonDown(0) && !haveKey)
                        {
                            RemoveCollectedItem();
                            keyItem.SetActive(true);
                            haveKey = true;
                            // haveKey and the disabled collider together make the placement happen
                            // once.
                            myCollider.enabled = false;
                            Invoke("EnableMover", 0.1f);
                        }
                    }
                }
                else if (rh.collider.tag == "ItemPart")
                {
                    CursorController._instance.SetInventoryMoveCursor();

                    // Moving between parts first returns the previous highlight to its normal
                    // colour.
                    if(currentHighlight != null && currentHighlight != rh.collider.GetComponent<Highlight>())
                    {
                        currentHighlight.ChangeColorOnMouseExit();
                    }

                    currentHighlight = rh.collider.GetComponent<Highlight>();
                    currentHighlight.ChangeColorOnMouseEnter();

                    if (Input.GetMouseButtonDown(0) && rh.collider.GetComponent<P_KeyElement>() != null)
                    {
                        rh.collider.GetComponent<P_KeyElement>().HitItem();
                    }
                }
                else
                {
                    if(currentHighlight != null)
                    {
                        currentHighlight.ChangeColorOnMouseExit();
                    }

                    CursorController._instance.SetInventoryNormalCursor();
                }
            }
            else
            {
                if (currentHighlight != null)
                {
                    currentHighlight.ChangeColorOnMouseExit();
                }

                CursorController._instance.SetInventoryNormalCursor();
            }
        }
    }

    void RemoveCollectedItem()
    {
        ItemPanelContoller._instance.DestroyTakedItem(neededItemId);
        ItemsDB._instance.RemoveItem(neededItemId);
    }

    public void AddPart(P_KeyElement part)
    {
        // Duplicates are ignored, so the count in CheckSolved counts distinct parts.
        if (!keys.Contains(part))
        {
            keys.Add(part);
            CheckSolved();
        }
    }
    public void RemovePart(P_KeyElement part)
    {
        if (keys.Contains(part))
        {
           keys.Remove(part);
        }
    }

    public void CheckSolved()
    {
        // Three distinct parts in place solve the puzzle. A part leaves the list each time it
        // starts turning, so each must end its last turn aligned.
        if (!solved && keys.Count == 3)
        {
            foreach(P_KeyElement k in keys)
            {
                // Removes the P_KeyElement components, not their objects, so the parts no longer
                // turn or report.
                Destroy(k);
            }

            solved = true;

            if(solvedObjectActivation != null)
            {
                solvedObjectActivation.SetActive(true);
            }

            mover.BackPlayerFromTarget();
            mover.ToggleMoverCollider(false);
            mover.lockMover = true;
            DisableColliders();

            if (currentHighlight != null)
            {
                currentHighlight.ChangeColorOnMouseExit();
            }
            
            animator.enabled = true;

            // Removing this component stops Update, so the raycast and cursor handling end here.
            Destroy(this); 
        }
    }

    public void AddKeyCollider(Collider col)
    {
        // Filled from each part's Awake, with no duplicate check.
        keysColliders.Add(col);
    }

    private void EnableColliders()
    {
        foreach(Collider c in keysColliders)
        {
            c.enabled = true;
        }
    }

    private void DisableColliders()
    {
        foreach (Collider c in keysColliders)
        {
            c.enabled = false;
        }
    }

    private void EnableMover()
    {
        mover.gameObject.SetActive(true);
        // Parts stay unclickable until the mover reaches its target and onReachedTarget re-enables
        // them.
        DisableColliders();
    }
}
