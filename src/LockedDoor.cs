/*
 * Lock state for a door rigidbody: Awake makes the body kinematic with gravity off, and HitDoor
 * reacts by lock type. A closed door only shows the locked tip. A neededItem door consumes the
 * owned item, unlocks and removes this component. An activeObject door shows the tip, enables an
 * object and records its id with GameManager.
 */
using UnityEngine;

public class LockedDoor : MonoBehaviour
{
    public enum Type { closed, neededItem, activeObject};

    public Type type = Type.closed;

    public bool activeObject;

    [Header("Needed Item")]
    public int neededItemId;

    public AudioSource audioSource;

    [Header("Active Object")]
    public GameObject activatedObject;

    [Header("Savings")]
    public int id=-1;

    bool canOpen;

    private void Awake() {
        DoorLocked(true);
    }

    public void HitDoor() {        
        if (type == Type.neededItem)
        {
            bool getItem = ItemsDB._instance.CheckOwnedItem(neededItemId);
            if (getItem)
            {
                TipBoxController._instance.SetTip(UIController._instance.ReturnText(30));
                if (audioSource!=null)
                {
                    audioSource.Play();
                }

                ItemPanelContoller._instance.DestroyTakedItem(neededItemId);
                ItemsDB._instance.RemoveItem(neededItemId);
                if (activeObject) {
                    activatedObject.SetActive(true);

                }
                canOpen = true;
            }
            else if (!canOpen)
            {
                TipBoxController._instance.SetTip(UIController._instance.ReturnText(29));
            }
        
            // Unlocking hands the rigidbody to physics, and once this component is gone, Door's
            // HitDoor only moves the handle.
            if (canOpen)
            {
                DoorLocked(false);
                Destroy(this);
            }
        }else if (type == Type.closed){
            TipBoxController._instance.SetTip(UIController._instance.ReturnText(29));

        }
        else if (type == Type.activeObject)
        {
            TipBoxController._instance.SetTip(UIController._instance.ReturnText(29));
            if (activatedObject!=null)
            {
                activatedObject.SetActive(true);

            }
            GameManager._instance.AddToggledObjects(id,false);
        }
    }

    /// <summary>
    /// Locked means kinematic with gravity off; without a rigidbody this does nothing.
    /// </summary>
    public void DoorLocked(bool locked)
    {
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().useGravity = !locked;
            GetComponent<Rigidbody>().isKinematic = locked;
        }
    }

    /// <summary>
    /// Clears the reference, so a later activeObject hit skips enabling the object.
    /// </summary>
    public void ApplySavings() {
        activatedObject = null;
    }
}
