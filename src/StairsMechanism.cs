/*
 * One floor's symbol lock in the stairs puzzle. At Start it fetches the floor's correct symbol,
 * registers with the puzzle controller and ties its buttons' colliders to the mover. The buttons
 * become clickable when the mover reaches its target and stop being clickable when it returns.
 * Each finished button turn calls CheckSet, which reports the floor to the controller as solved or
 * unsolved.
 */
using System.Collections.Generic;
using UnityEngine;

public class StairsMechanism : MonoBehaviour
{
    public StairsPuzzleController stairsPuzzleController;
    public UniversalMover mover;

    public int floorId = -1;

    private Mechasim mechanism;

    private List<StairsMechanismButton> buttons = new List<StairsMechanismButton>();

    // Start is called before the first frame update
    void Start()
    {
        if(stairsPuzzleController != null)
        {
            // floorId must be 1, 2 or 3; any other value leaves mechanism null, and CheckSet then
            // does nothing.
            mechanism = stairsPuzzleController.GetMechanismSettings(floorId);
        }

        stairsPuzzleController.AddStairsMechanism(this);
        mover.onReachedTarget = EnableButtons;
        mover.onReturn = DisableButtons;
        // Buttons register in their Awake, which Unity runs before Start for objects loaded
        // together, so this call already reaches them.
        DisableButtons();
    }

    public void AddButton(StairsMechanismButton button)
    {
        if (!buttons.Contains(button))
        {
            buttons.Add(button);
        }
    }

    public void EnableButtons()
    {
        foreach (var button in buttons)
        {
            button.EnableButton(true);
        }
    }

    public void DisableButtons()
    {
        foreach (var button in buttons)
        {
            button.EnableButton(false);
        }
    }

    /// <summary>
    /// The floor counts as solved only when every button shows the same symbol and that symbol
    /// equals correctSymbol. Buttons at 3, 3, 3 with tree (3) add the solution, while 3, 3, 1 or an
    /// empty button list remove it.
    /// </summary>
    public void CheckSet()
    {
        if (mechanism != null)
        {
            int currentId = -1;
            foreach (var button in buttons)
            {
                // Any mismatch resets the result to -1, and the floor is then not solved.
                if (currentId != -1 && currentId != button.positionNumber)
                {
                    currentId = -1;
                    break;
                }
                currentId = button.positionNumber;
            }

            if (currentId != -1)
            {
                int intMech = (int)mechanism.correctSymbol;
                if (currentId == intMech)
                {
                    stairsPuzzleController.AddSolution(floorId);
                }
                else
                {
                    stairsPuzzleController.RemoveSolution(floorId);
                }
            }
            else
            {
                stairsPuzzleController.RemoveSolution(floorId);
            }
        }
    }
}
