/*
 * Marks an item as a mask; Item.HitItem reads the type and treats normal and terrorMask specially.
 */
using UnityEngine;

public class IsMask : MonoBehaviour
{
    public enum Type
    {
        normal = 0,
        eyeMask = 1,
        wear = 2,
        terrorMask = 3,
        watchMask = 4
    };

    public Type type = Type.eyeMask;
}
