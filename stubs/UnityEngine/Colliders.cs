// Stand-in for UnityEngine.Collider and its kinds, CharacterController, ControllerColliderHit, CollisionFlags, Rigidbody, OcclusionPortal (Unity 5 engine, absent here): boxes in the world, a controller that lands on them.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds { get { return GetBounds(); } }

        internal virtual Bounds GetBounds() { return Physics.WorldBox(transform, Vector3.zero, Vector3.one); }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds GetBounds() { return Physics.WorldBox(transform, center, size); }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds GetBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    // The mesh is absent: the box of the object's MeshRenderer stands for it.
    public sealed class MeshCollider : Collider
    {
        internal override Bounds GetBounds()
        {
            MeshRenderer r = GetComponent<MeshRenderer>();
            return r != null ? r.bounds : base.GetBounds();
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(Collider collider, Vector3 normal, Vector3 moveDirection)
        {
            this.collider = collider;
            this.normal = normal;
            this.moveDirection = moveDirection;
        }

        public Collider collider { get; }
        public Vector3 normal { get; }
        public Vector3 moveDirection { get; }
    }

    public sealed class CharacterController : Collider
    {
        const float StepOffset = 0.3f, Skin = 0.01f;

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        // An upright capsule's box.
        internal override Bounds GetBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)), h = Math.Max(height * Math.Abs(s.y), 2f * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
        }

        // Moves by motion; the feet stop on the highest solid collider top under them between the new feet and
        // one step above the old feet. Walls and ceilings do not stop it.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            Vector3 start = transform.position;
            float oldFeet = bounds.min.y;
            transform.position = start + motion;
            Bounds me = bounds;
            Collider ground = null;
            float top = float.NegativeInfinity;
            foreach (Collider c in FindObjectsOfType(typeof(Collider)))
            {
                if (c.isTrigger || !c.enabled || c.transform.IsChildOf(transform)) continue;
                Bounds b = c.bounds;
                if (b.max.y > oldFeet + StepOffset || b.max.y < me.min.y - Skin || b.max.y <= top) continue;
                if (b.min.x >= me.max.x || b.max.x <= me.min.x || b.min.z >= me.max.z || b.max.z <= me.min.z) continue;
                ground = c;
                top = b.max.y;
            }
            if (ground != null) transform.position = transform.position + new Vector3(0f, top - me.min.y, 0f);
            isGrounded = ground != null;
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            // Only the ground hit is reported, once per Move and always with an upward normal;
            // Unity sends this for every collider touched during the move, walls included.
            if (isGrounded)
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(ground, Vector3.up, motion.normalized), SendMessageOptions.DontRequireReceiver);
            return collisionFlags;
        }
    }

    /// <summary>
    /// No body is simulated: useGravity and velocity move nothing, unlike Unity, where a
    /// non-kinematic body falls under gravity and travels at its velocity.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
    }

    public sealed class OcclusionPortal : Component
    {
        public bool open { get; set; } = true;
    }
}
