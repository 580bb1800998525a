/*
 * Asks the active A* pathfinding graph to rescan the bounds of each listed collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_RefreshGrid : MonoBehaviour
{
    public List<Collider> colliders = new List<Collider>();

    public void RefreshGraph()
    {
        foreach (var item in colliders)
        {
            AstarPath.active.UpdateGraphs(item.bounds);
        }
    }
}
