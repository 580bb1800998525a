/*
 * Lets the player place a required item on this pedestal. Each frame, while the main camera is
 * within 6 units, a ray from the screen centre checks whether it hits this object's own collider
 * tagged ItemPart. The cursor shows a hand if ItemsDB reports neededItemId as owned, a padlock if
 * not, and the normal cursor otherwise. Clicking while holding the item removes it from the panel
 * and the database, swaps the active and inactive objects, changes the material and removes this
 * component, so placing happens once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PedestalController : MonoBehaviour
{
    [Header("Ray")]
    public LayerMask mask;
    [Header("Item")]
    public int neededItemId;

    private Camera mainCam;
    private Collider myCollider;
    public GameObject activatedObject;
    public GameObject disactivatedObject;
    [Header("Change Material")]
    public Renderer meshRend;
    public Material mat;
    [Header("Eggs")]
    public List<EggPlant> eggs = new List<EggPlant>();

    void Start()
    {
        // The camera is found by tag once, so an object tagged MainCamera with a Camera must exist
        // at Start.
        mainCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        myCollider = GetComponent<Collider>();
    }

    void Update()
    {
        // Beyond 6 units nothing runs, so the cursor stays as it was last set.
        if (Vector3.Distance(transform.position, mainCam.transform.position) < 6f)
        {
            Ray ray = mainCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 6f, mask))
            {
                if (hit.collider.tag == "ItemPart")
                {
                    // Other objects can carry the ItemPart tag, and comparing with this object's
                    // collider makes only the pedestal being looked at respond.
                    if (hit.collider == myCollider)
                    {
                        bool has = ItemsDB._instance.CheckOwnedItem(neededItemId);

                        if (has)
                        {                            
                            CursorController._instance.SetHandTakeCursor();

                            if (Input.GetMouseButtonDown(0))
                            {
                                // The item leaves both the panel and the database before the world
                                // objects change.
                                ItemPanelContoller._instance.DestroyTakedItem(neededItemId);
                                ItemsDB._instance.RemoveItem(neededItemId);
                                activatedObject.SetActive(true);
                                disactivatedObject.SetActive(false);
                                CursorController._instance.SetNormalCursor();
                                meshRend.material = mat;

                                foreach(EggPlant egg in eggs)
                                {

                                }

                                Destroy(this);
                            }
                        }
                        else
                        {
                            CursorController._instance.SetPadlockCursor();
                        }
                    }
                    else
                    {
                        CursorController._instance.SetNormalCursor();
                    }
                }
                else
                {
                    CursorController._instance.SetNormalCursor();
                }
            }
            else
            {
                CursorController._instance.SetNormalCursor();
            }
        }
    }
}
