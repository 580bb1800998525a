/*
 * Drives a sliding bolt and a magnet puzzle on a door, using a mouse raycast each frame. The first
 * click on a Bolt-tagged collider slides the bolt to openedPosition, and when the bolt arrives the
 * door's LockedDoor is unlocked and removed. While item 9 is held, the next click places the
 * magnet and uses up the item. The click after that starts the magnet's Animator, unlocks the door
 * object and removes this component a second later.
 */
using UnityEngine;

public class BoltController : MonoBehaviour
{
    bool isClosed = true;
    bool isMoving = false;

    public LayerMask itemMask;

    public Transform openedPosition;
    Vector3 startPosition;
    Vector3 targetPos;

    public Transform bolt;

    public LockedDoor lockedDoor;
    public GameObject door;

    public GameObject magnes;
    RaycastHit hit;
    public GameObject magnesPlace1;
    public GameObject magnesPlace2;

    bool first = true;

    public Plot plot;

    AudioSource audioSource;


    void Start()
    {
        startPosition = bolt.position;
        audioSource = GetComponent<AudioSource>();
    }


    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Only hits within 3 units on itemMask count, and the collider must be tagged Bolt.
        if (Physics.Raycast(ray, out hit, 3f, itemMask) && hit.collider.tag == "Bolt")
        {
            CursorController._instance.SetHandTakeCursor();

            if (isClosed)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // The door loses its tag during the bolt click and gets its Door tag back
                    // after 0.2 s in UnlockDoor.
                    door.tag = "Untagged";
                    Move(isClosed);

                    if (isClosed == false)
                        LockDoor(false);

                    Invoke("UnlockDoor", 0.2f);

                    audioSource.Play();
                    // This object's own collider stays off from here on, so later clicks must land
                    // on another Bolt-tagged collider.
                    GetComponent<Collider>().enabled = false;
                    isClosed = false;
                }
            }

            else
                if (ItemsDB._instance.CheckCollectedItem(9)) //9 - magnes
            {
                CursorController._instance.SetHandMoveCursor();

                if (Input.GetMouseButtonDown(0))
                {
                    if (!first)
                    {
                        magnes.GetComponent<Animator>().enabled = true;
                        door.gameObject.GetComponent<LockedDoor>().DoorLocked(false);
                        Destroy(door.gameObject.GetComponent<LockedDoor>());

                        TipBoxController._instance.HideSubtitles();
                        gameObject.tag = "Untagged";
                        Invoke("DestroyThis", 1f);
                    }
                    else
                    {
                        magnesPlace1.SetActive(false);

                        ItemPanelContoller._instance.DestroyTakedItem(9);
                        ItemsDB._instance.RemoveItem(9);

                        if (plot != null)
                            plot.enabled = true;

                        magnes.gameObject.SetActive(true);
                        magnesPlace2.SetActive(true);
                        first = false;
                    }
                }
            }
        }

        if (isMoving)
        {
            // The bolt moves one unit per second; MoveTowards lands exactly on targetPos, so the
            // equality check ends the move.
            bolt.position = Vector3.MoveTowards(bolt.position, targetPos, Time.deltaTime);

            if (bolt.position == targetPos)
            {
                if (isClosed == false)
                    LockDoor(true);

                isMoving = false;
            }
        }
    }


    void DestroyThis()
    {
        // hit holds the latest raycast result, whichever collider that was.
        if(hit.collider != null)
            hit.collider.enabled = false;

        Destroy(this);
    }


    void Move(bool open)
    {
        if (open)
            targetPos = openedPosition.position;
        else
            targetPos = startPosition;

        isMoving = true;
    }


    void LockDoor(bool locked)
    {
        if (locked)
        {
            // Passing true unlocks the door: DoorLocked(false) runs and the LockedDoor component
            // is destroyed.
            lockedDoor.DoorLocked(false);
            Destroy(lockedDoor);
        }
    }


    void UnlockDoor()
    {
        door.tag = "Door";
    }
}
