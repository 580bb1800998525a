/*
 * Adds a cheap Manhattan-style distance between two Vector3 values.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static float CheapDistanceTo(this Vector3 value, Vector3 other)
    {
        // This sums the per-axis gaps with no square root. For example, from (1,2,3) to (4,0,3)
        // the result is 3+2+0 = 5, while the Euclidean distance is about 3.61.
        return  Mathf.Abs(value.x - other.x) +
            Mathf.Abs(value.y - other.y) +
            Mathf.Abs(value.z - other.z);
    }
}
