// Stand-in for Unity's colliders, rigidbodies and joints (no physics engine here): they hold their
// values; colliders give the world bounds that Physics queries test against.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World-space axis-aligned box around the collider (rotation and scale applied to its corners).
        public Bounds bounds { get { return BoxAround(LocalCenter(), LocalSize()); } }

        internal virtual Vector3 LocalCenter() { return Vector3.zero; }
        internal virtual Vector3 LocalSize() { return Vector3.one; }

        internal Bounds BoxAround(Vector3 c, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter() { return center; }
        internal override Vector3 LocalSize() { return size; }
    }

    public class MeshCollider : Collider
    {
        // Stand-in only: the mesh's local bounds (there are no meshes here); a unit box by default.
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
        internal override Vector3 LocalCenter() { return localBounds.center; }
        internal override Vector3 LocalSize() { return localBounds.size; }
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        // Stand-in only: every force asked for, in order (nothing moves).
        public readonly List<AppliedForce> forces = new List<AppliedForce>();
        public struct AppliedForce { public Vector3 force, position; public bool atPosition; public ForceMode mode; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { forces.Add(new AppliedForce { force = force, mode = mode }); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            forces.Add(new AppliedForce { force = force, position = position, atPosition = true, mode = mode });
        }
        public void Sleep() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }
}
