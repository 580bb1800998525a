// Stand-in for the Path Magic asset package (and its example GotoWaypoint): components that only
// the typeof table of TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

namespace Jacovone
{
    public class PathMagic : MonoBehaviour { }
    public class PathMagicJoint : MonoBehaviour { }
}

namespace Jacovone.Meshes
{
    public class PathMagicRoad : MonoBehaviour { }
    public class PathMagicTorus : MonoBehaviour { }
}

public class GotoWaypoint : MonoBehaviour { }
