using UnityEngine;

/// <summary>
/// The player's world-interaction ray. Each frame it casts from the screen centre up to
/// maxRayDistance, shows the cursor of what it looks at and uses it on a click. Holding the click
/// on a free door drags it (DragRigidbody pulls the door's body) until the button is released.
/// Levers, the piano, bolts and the key puzzle run rays of their own.
/// </summary>
public class RayController : MonoBehaviour
{
    public static RayController _instance;

    public LayerMask mask = -1;
    public float maxRayDistance = 4f;
    public ChangeWorld changeWorld;

    [HideInInspector]
    public bool dragging;

    /// <summary>
    /// True while the normal cursor is shown: it is set once, not every frame, so the other rays
    /// can show their own cursors over things this ray does not use.
    /// </summary>
    [HideInInspector]
    public bool blockadeChangeCursor;

    private Door draggedDoor;

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (dragging)
        {
            Dragging();
            return;
        }

        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, maxRayDistance, mask) && Use(hit.collider, Input.GetMouseButtonDown(0)))
        {
            blockadeChangeCursor = false;
        }
        else if (!blockadeChangeCursor)
        {
            CursorController._instance.SetNormalCursor();
            blockadeChangeCursor = true;
        }
    }

    /// <summary>
    /// Shows the cursor of the looked-at object and uses it on a click. Returns false for anything
    /// this ray does not use.
    /// </summary>
    private bool Use(Collider col, bool click)
    {
        CursorController cursor = CursorController._instance;
        // The console's own object carries the tag; its key child holds the collider switched
        // with it.
        ConsoleController console = col.GetComponentInParent<ConsoleController>();
        AnimatedObject animatedObject = col.GetComponent<AnimatedObject>();
        CadrsController cutscene = col.GetComponent<CadrsController>();
        ViewfinderController viewfinder = col.GetComponent<ViewfinderController>();
        // The diary's pages are turned through ItemsRay once the cover has picked the book up.
        BookElement book = col.GetComponent<BookElement>();

        if (col.tag == "Item")
        {
            cursor.SetHandTakeCursor();
            if (click)
            {
                col.GetComponent<Item>().HitItem();
                // A mask clicked under the eye mask is not taken into view and locks nothing.
                if (ItemsController._instance.viewItemMode) PickUp(col.transform);
            }
        }
        else if (col.tag == "Door")
        {
            if (col.GetComponent<LockedDoor>())
                cursor.SetPadlockCursor();
            else
                cursor.SetHandMoveCursor();
            if (click) HitDoor(col);
        }
        else if (col.tag == "Plot" || col.tag == "Objective")
        {
            cursor.SetLoupCursor();
            // CarDoor is tagged Plot without a Plot and handles its click itself.
            if (click && col.tag == "Plot" && col.GetComponent<Plot>()) col.GetComponent<Plot>().OnRayHit();
            if (click && col.tag == "Objective") col.GetComponent<Objective>().OnRayHit();
        }
        else if (col.tag == "Portal")
        {
            cursor.SetHandMoveCursor();
            if (click)
            {
                Portal portal = col.GetComponent<Portal>();
                portal.SetGoingThroughAudio();
                changeWorld.GoThroughPortal(portal);
            }
        }
        else if (col.tag == "Mover")
        {
            cursor.SetLoupCursor();
            if (click) col.GetComponent<UniversalMover>().MovePlayerToTarget();
        }
        else if (col.tag == "SceneLoader")
        {
            cursor.SetEndLevelCursor();
            if (click)
            {
                col.GetComponent<SceneLoader>().LoadScene();
                // Off until the scene changes, so a second click cannot load it twice.
                enabled = false;
            }
        }
        else if (console != null && console.tag == "Console")
        {
            // ChangeCursor shows the hand only when the console can be used.
            cursor.SetNormalCursor();
            console.ChangeCursor();
            if (click) console.Hitted();
        }
        else if (animatedObject != null)
        {
            cursor.SetNormalCursor();
            animatedObject.ChangeCursor();
            if (click) animatedObject.Hitted();
        }
        else if (cutscene != null && cutscene.type == CadrsController.Type.onRayHit)
        {
            cursor.SetLoupCursor();
            if (click) cutscene.OnRayHit();
        }
        else if (viewfinder != null)
        {
            cursor.SetLoupCursor();
            if (click) viewfinder.SetView();
        }
        else if (book != null && book.type == BookElement.Type.cover)
        {
            cursor.SetHandTakeCursor();
            if (click)
            {
                PickUp(col.transform);
                book.Hitted();
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives ItemsController the pose that put-down returns the item to, and locks the player
    /// while it is viewed; ItemsController unlocks on take or put-down.
    /// </summary>
    private void PickUp(Transform picked)
    {
        ItemsController._instance.SavedPosition = picked.position;
        ItemsController._instance.SavedRotation = picked.rotation;
        CursorController._instance.EnabledCursor(false);
        CameraControll._instance.EnabledFPC(false);
        CameraControll._instance.EnabledCameraLooking(false);
    }

    private void HitDoor(Collider col)
    {
        Door door = col.GetComponent<Door>();
        if (door == null)
        {
            col.GetComponent<DoorWithAnimation>().HitDoor();
            return;
        }

        // A locked door may unlock on this hit, so its body is checked afterwards.
        door.HitDoor();
        Rigidbody body = door.GetComponent<Rigidbody>();
        if (body != null && !body.isKinematic)
        {
            draggedDoor = door;
            dragging = true;
            // As with the light puzzle's levers, the mouse moves the door instead of the view.
            CameraControll._instance.EnabledCameraLooking(false);
            CursorController._instance.UnlockCursor(false);
        }
    }

    private void Dragging()
    {
        if (!Input.GetMouseButton(0))
        {
            // DragRigidbody lets go of the body by itself on release.
            DropDoor();
        }
        else if (Vector3.Distance(Camera.main.transform.position, draggedDoor.transform.position) > draggedDoor.maxDragDistance)
        {
            DropDoor();
            if (DragRigidbody._instance != null)
            {
                DragRigidbody._instance.DropObject();
            }
        }
    }

    /// <summary>
    /// Lets go of the dragged door: the handle goes up and camera look and the locked cursor come
    /// back.
    /// </summary>
    public void DropDoor()
    {
        if (draggedDoor != null)
        {
            draggedDoor.HandleUp();
        }

        draggedDoor = null;
        dragging = false;
        CameraControll._instance.EnabledCameraLooking(true);
        CursorController._instance.LockCursor();
    }
}
