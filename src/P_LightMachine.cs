/*
 * Counts the P_LightController pieces that currently hold a light, and opens the animator when
 * exactly machinesCount are in place. It closes again when the count moves away from that number.
 * Each controller adds or removes itself, and CheckMachines re-evaluates after every change.
 * Separately, Update casts a ray from the screen centre each frame. Pointing at a Lever switches
 * the cursor to a hand, and clicking it enables dragRigidbody, disables camera looking and unlocks
 * the cursor.
 */
using UnityEngine;
using System.Collections.Generic;

public class P_LightMachine : MonoBehaviour
{
    public Animator animator;

    /// <summary>
    /// A controller appears here at most once, because adding and removing both check Contains
    /// first, so repeated enters don't inflate the count.
    /// </summary>
    private List<P_LightController> machines = new List<P_LightController>();

    private bool solvedPuzzle;

    /// <summary>
    /// The count is compared for exact equality: with 2 required, a third entry would close the
    /// door again.
    /// </summary>
    public int machinesCount = 2;
    public LayerMask mask;
    public DragRigidbody dragRigidbody;
    private float maxRayDistance = 10f;
    /// <summary>
    /// True while the normal cursor is showing. It keeps the cursor from being set again every
    /// frame, so CursorController is called only when the target changes.
    /// </summary>
    private bool blockadeChangeCursor = true;

    public void RemoveMachine(P_LightController lightController)
    {
        if (machines.Contains(lightController))
        {
            machines.Remove(lightController);
        }

        CheckMachines();
    }

    public void AddCorrectMachine(P_LightController lightController)
    {
        if (!machines.Contains(lightController))
        {
            machines.Add(lightController);
        }

        CheckMachines();
    }

    void Update()
    {
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

        RaycastHit hit;

        // maxRayDistance limits the lever to 10 units, and mask filters the layers tested.
        if (Physics.Raycast(ray, out hit, maxRayDistance, mask))
        {
            if (hit.collider.tag == "Lever")
            {
                if (Input.GetMouseButtonDown(0))
                {                    
                    dragRigidbody.enabled = true;
                    LockCamera(false);
                }

                if (blockadeChangeCursor)
                {
                    CursorController._instance.SetHandMoveCursor();
                    blockadeChangeCursor = false;
                }
            }
            else
            {
                if(!blockadeChangeCursor)
                {
                    CursorController._instance.SetNormalCursor();
                    blockadeChangeCursor = true;
                }
            }            
        }
        else
        {
            if (!blockadeChangeCursor)
            {
                CursorController._instance.SetNormalCursor();
                blockadeChangeCursor = true;
            }
        }
    }

    private void LockCamera(bool _enabled)
    {
        CameraControll._instance.EnabledCameraLooking(_enabled);

        if (!_enabled)
        {
            CursorController._instance.UnlockCursor(false);
        }
        else
        {
            CursorController._instance.LockCursor();
        }
    }

    public void CheckMachines()
    {
        // solvedPuzzle keeps the animator from being set again when the count hasn't crossed the
        // threshold.
        if (machines.Count == machinesCount && !solvedPuzzle)
        {
            solvedPuzzle = true;
            animator.SetBool("open", true);
            animator.SetBool("close", false);
        }
        else if(solvedPuzzle && machines.Count != machinesCount)
        {
            solvedPuzzle = false;
            animator.SetBool("open", false);
            animator.SetBool("close", true);
        }
    }
}
