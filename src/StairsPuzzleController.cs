/*
 * Runs the three-floor stairs puzzle. Every frame it casts a ray from the mouse to highlight and
 * click the mechanism dials. It keeps the set of floor ids whose mechanism currently shows the
 * correct symbol. When all three are present, it plays a sound once, switches the endless stairs
 * back to normal, locks every mechanism and sends the player back from the floor that completed
 * the set. Mechasim holds one floor's correct symbol, editable in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class StairsPuzzleController : MonoBehaviour
{
    public LayerMask mask;

    [Space(10), Header("Floors")]
    public Mechasim mechanismOnFloor1;
    public Mechasim mechanismOnFloor2;
    public Mechasim mechanismOnFloor3;

    private Highlight currentHighlight;

    private bool solved;

    private List<StairsMechanism> stairsMechanims = new List<StairsMechanism>();

    private List<int> solutions = new List<int>();

    void Update()
    {
        RayHitting();
    }

    private void RayHitting()
    {
        var cam = Camera.main;

        if (cam != null)
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;

            // Only colliders on mask within 6 units count; anything else restores the normal
            // cursor and unhighlights the last dial.
            if (Physics.Raycast(ray, out hit, 6f, mask))
            {
                if (hit.collider.tag == "Button")
                {
                    CursorController._instance.SetInventoryMoveCursor();

                    // Moving straight from one dial to another clears the old highlight before the
                    // new one is lit.
                    if (currentHighlight != null && currentHighlight != hit.collider.GetComponent<Highlight>())
                    {
                        currentHighlight.ChangeColorOnMouseExit();
                    }

                    currentHighlight = hit.collider.GetComponent<Highlight>();

                    currentHighlight.ChangeColorOnMouseEnter();

                    if (Input.GetMouseButtonDown(0))
                    {
                        // Only a left-button press on a dial with a StairsMechanismButton starts a
                        // turn, and Rotate ignores presses while a turn is running.
                        if (hit.collider.GetComponent<StairsMechanismButton>())
                        {
                            hit.collider.GetComponent<StairsMechanismButton>().Rotate();
                        }
                    }
                }
                else
                {
                    CursorController._instance.SetInventoryNormalCursor();
                    if (currentHighlight != null)
                    {
                        currentHighlight.ChangeColorOnMouseExit();
                    }
                }
            }
            else
            {
                CursorController._instance.SetInventoryNormalCursor();
                if (currentHighlight != null)
                {
                    currentHighlight.ChangeColorOnMouseExit();
                }
            }
        }
    }

    /// <summary>
    /// Duplicates are ignored, so solutions holds each floor id at most once and its count reaches
    /// 3 only with three distinct floors.
    /// </summary>
    public void AddSolution(int solution)
    {
        if (!solutions.Contains(solution))
        {
            solutions.Add(solution);
        }

        CheckSolution(solution);
    }

    public void AddStairsMechanism(StairsMechanism stairsMech)
    {
        if (!stairsMechanims.Contains(stairsMech))
        {
            stairsMechanims.Add(stairsMech);
        }
    }

    public void RemoveSolution(int solution)
    {
        if (solutions.Contains(solution))
        {
            solutions.Remove(solution);
        }
    }

    /// <summary>
    /// solution is the floor that just became correct, and its mechanism's mover returns the
    /// player. solved makes this run only once; after that, later changes to solutions have no
    /// effect here.
    /// </summary>
    private void CheckSolution(int solution)
    {
        if(!solved)
        {
            if(solutions.Count == 3)
            {
                // Needs an AudioSource on this same GameObject.
                GetComponent<AudioSource>().Play();
                InfinityStairsController._instance.SetNormalStairs();
                StairsMechanism mechanism = null;
                foreach (var mech in stairsMechanims)
                {
                    mech.DisableButtons();
                    mech.mover.lockMover = true;
                    mech.mover.ToggleMoverCollider(false);

                    if(mech.floorId == solution)
                    {
                        mechanism = mech;
                    }
                }
                mechanism.mover.BackPlayerFromTarget();
                solved = true;
            }
        }
    }

    /// <summary>
    /// Maps floor ids 1 to 3 to their settings; any other id returns null.
    /// </summary>
    public Mechasim GetMechanismSettings(int floorId)
    {
        if (floorId == 1)
        {
            return mechanismOnFloor1;
        }
        else if (floorId == 2)
        {
            return mechanismOnFloor2;
        }
        else if (floorId == 3)
        {
            return mechanismOnFloor3;
        }
        else
        {
            return null;
        }
    }
}

[System.Serializable]
public class Mechasim
{
    public CorrectSymbol correctSymbol;
    /// <summary>
    /// Button positions are compared with these as ints: constellation 0, monster 1, sword 2, tree
    /// 3.
    /// </summary>
    public enum CorrectSymbol
    {
        constellation,
        monster,
        sword,
        tree
    };
}
