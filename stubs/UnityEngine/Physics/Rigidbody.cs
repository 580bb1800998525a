// Stand-in for the Unity engine: Rigidbody, Joint and SpringJoint as plain state (no dynamics:
// forces are not integrated and bodies do not move by themselves), RigidbodyConstraints, ForceMode.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints { FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        // Forces are accepted and not simulated.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;
        public float maxDistance { get; set; }
    }
}
