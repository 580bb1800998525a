// Stand-in for the A* Pathfinding Project (4.x): AIPath, Seeker and AstarPath (global namespace, as
// in 4.0/4.1) and MineBotAI. There is no graph: AIPath moves straight toward its target.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Path requests go through it in the package; here it only marks the agent.</summary>
public class Seeker : MonoBehaviour { }

/// <summary>
/// Moves its transform on the ground plane (its height stays) straight toward target.position at
/// speed units per second while canMove and a target is set, facing the way it goes. Within
/// endReachedDistance it stops and calls OnTargetReached once per arrival; it counts as arrived
/// again after the target has moved away or a new path was searched.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class AIPath : MonoBehaviour
{
    public Transform target;
    public bool canSearch = true;
    public bool canMove = true;
    public float speed = 3f;
    public float endReachedDistance = 0.2f;

    protected Transform tr;
    protected bool targetReached;

    protected virtual void Start() { tr = transform; SearchPath(); }

    /// <summary>A new path to the current target: the next arrival calls OnTargetReached again.</summary>
    public virtual void SearchPath() { targetReached = false; }

    public virtual void OnTargetReached() { }

    protected virtual void Update()
    {
        if (!canMove || target == null) return;
        if (tr == null) tr = transform;
        Vector3 to = target.position - tr.position;
        to.y = 0f;
        float distance = to.magnitude;
        if (distance <= endReachedDistance)
        {
            if (!targetReached) { targetReached = true; OnTargetReached(); }
            return;
        }
        targetReached = false;
        float step = speed * Time.deltaTime;
        if (step <= 0f) return;
        tr.rotation = Quaternion.LookRotation(to);
        tr.position += to / distance * Mathf.Min(step, distance);
        if (step >= distance) { targetReached = true; OnTargetReached(); }
    }
}

/// <summary>Its static active is the scan object of the scene; graph updates are recorded.</summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    /// <summary>Every bounds passed to UpdateGraphs, in order.</summary>
    public readonly List<Bounds> graphUpdates = new List<Bounds>();

    void Awake() { active = this; }
    void OnDestroy() { if (active == this) active = null; }

    public void UpdateGraphs(Bounds bounds) { graphUpdates.Add(bounds); }
}

namespace Pathfinding.Examples
{
    /// <summary>The package's example agent; it adds animation in the package, nothing here.</summary>
    public class MineBotAI : AIPath { }
}
