// Stand-in for the Unity engine: collider and 2D physics types that only the typeof table in
// src/TalvoRia/SafeRemoveComponent/Dependencies.cs names (empty; they never hit anything).
namespace UnityEngine
{
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }
    public class TerrainCollider : Collider { }
    public class WheelCollider : Collider { }
    public class Rigidbody2D : Component { }
    public class BoxCollider2D : Behaviour { }
    public class CircleCollider2D : Behaviour { }
}
