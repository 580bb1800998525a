/*
 * Each frame casts a ray from the mouse pointer through mainCam and sets the inventory cursor from
 * whatever item collider it hits within range on itemMask. Colliders tagged "ItemPart" take the
 * cursor shape from an ItemPartCursor or, failing that, from an ItemPuzzlePart. Colliders tagged
 * "BookElement" always get the move cursor. A left click in the same frame is passed to the hit
 * component's handler. A miss, or any other tag, resets the normal cursor, so some cursor is set
 * on every frame.
 */
using UnityEngine;

public class ItemsRay : MonoBehaviour {

    public LayerMask itemMask;
    public Camera mainCam;
    /// <summary>
    /// Hits farther than 3 world units from the camera count as a miss and give the normal cursor.
    /// </summary>
    private float maxRayDistance = 3f;

    void Update () {
        Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, maxRayDistance, itemMask)) {
            if (hit.collider.tag == "ItemPart") {
                // ItemPartCursor takes priority, and ItemPuzzlePart is looked up only when the
                // ItemPartCursor is absent.
                if (hit.collider.GetComponent<ItemPartCursor>()) {
                    ItemPartCursor partCursor = hit.collider.GetComponent<ItemPartCursor>();
                    if (partCursor.cursorType == ItemPartCursor.CursorType.move) {
                        CursorController._instance.SetInventoryMoveCursor();
                    } else if (partCursor.cursorType == ItemPartCursor.CursorType.padlock) {
                        CursorController._instance.SetInventoryPadlockCursor();
                    } else if (partCursor.cursorType == ItemPartCursor.CursorType.hand) {
                        CursorController._instance.SetInventoryHandCursor();
                    } else if (partCursor.cursorType == ItemPartCursor.CursorType.loupe) {
                        CursorController._instance.SetInventoryLoupeCursor();
                    } else {
                        // Any cursorType other than the four checked above falls back to the
                        // normal cursor.
                        CursorController._instance.SetInventoryNormalCursor();
                    }
                    // GetMouseButtonDown is true only in the frame the button goes down, so a held
                    // button fires once. One click can trigger both ItemPart and the animations
                    // controller when both are present.
                    if (hit.collider.GetComponent<ItemPart>() && Input.GetMouseButtonDown(0)) {
                        hit.collider.GetComponent<ItemPart>().HitItemPart();
                    }
                    if (hit.collider.GetComponent<ItemPartAniamtionsController>() && Input.GetMouseButtonDown(0)) {
                        hit.collider.GetComponent<ItemPartAniamtionsController>().HittedItem();
                    }
                } else
                  {
                    if (hit.collider.GetComponent<ItemPuzzlePart>()) {
                        ItemPuzzlePart puzzlePart = hit.collider.GetComponent<ItemPuzzlePart>();
                        if (puzzlePart.cursorType == ItemPuzzlePart.CursorType.move) {
                            CursorController._instance.SetInventoryMoveCursor();
                        } else if (puzzlePart.cursorType == ItemPuzzlePart.CursorType.padlock) {
                            CursorController._instance.SetInventoryPadlockCursor();
                        } else if (puzzlePart.cursorType == ItemPuzzlePart.CursorType.hand) {
                            CursorController._instance.SetInventoryHandCursor();
                        } else {
                            CursorController._instance.SetInventoryNormalCursor();
                        }

                        // The click reaches HitItem whatever the part's cursorType is.
                        if (Input.GetMouseButtonDown(0)) {
                            puzzlePart.HitItem();
                        }
                    }
                }
            } else if (hit.collider.tag == "BookElement") {
                if (hit.collider.GetComponent<BookElement>()) {
                    CursorController._instance.SetInventoryMoveCursor();
                    if (Input.GetMouseButtonDown(0)) {
                        hit.collider.GetComponent<BookElement>().Hitted();
                    }
                }
            } else {
                // Hits on itemMask that carry neither tag still reset the cursor.
                CursorController._instance.SetInventoryNormalCursor();
            }
        } else {
            CursorController._instance.SetInventoryNormalCursor();
        }

    }

}
