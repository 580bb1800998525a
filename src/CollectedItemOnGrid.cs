/*
 * Holds a single item id and has no behaviour of its own.
 */
using UnityEngine;

public class CollectedItemOnGrid : MonoBehaviour
{
    public int id;
}
