/*
 * Counts the puzzle parts that are in their solved pose. When that count equals solvedCount, it
 * plays each listed ItemPartAnimation and removes every part's collider and ItemPuzzlePart
 * component. Parts report through AddPart and RemovePart, which ignore duplicates and absent
 * parts, so each part counts once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPuzzle : MonoBehaviour
{
    List<ItemPuzzlePart> itemsPuzzleParts = new List<ItemPuzzlePart>();

    public List<ItemPartAnimation> itemPartsAnimation = new List<ItemPartAnimation>();
    public int solvedCount;

    public ItemPart ip;

    public void AddPart(ItemPuzzlePart part)
    {
        if (!itemsPuzzleParts.Contains(part))
        {
            itemsPuzzleParts.Add(part);
            CheckSolved();
        }
    }

    public void RemovePart(ItemPuzzlePart part)
    {
        if (itemsPuzzleParts.Contains(part))
        {
            itemsPuzzleParts.Remove(part);
            CheckSolved();
        }
    }

    public void CheckSolved()
    {
        // Example: with solvedCount 3, adding the third aligned part gives Count 3, which triggers
        // the opening.
        if(itemsPuzzleParts.Count == solvedCount)
        {
            foreach(ItemPartAnimation ipa in itemPartsAnimation)
            {
                // Despite its name, MoveToStartPos opens: it goes to the offset pose.
                ipa.MoveToStartPos();
            }

            foreach (ItemPuzzlePart part in itemsPuzzleParts)
            {
                Destroy(part.GetComponent<Collider>());
                Destroy(part);
            }
        }
    }
}
