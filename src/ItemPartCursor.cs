/*
 * Marks an object with one of five cursor kinds chosen in the inspector; ItemPart.PutDown removes
 * it.
 */
using UnityEngine;

public class ItemPartCursor : MonoBehaviour
{
    public enum CursorType
    {
        take,
        move,
        padlock,
        loupe,
        hand
    };

    public CursorType cursorType;
}
