// Stand-in for the Unity engine's physics, not the engine: plain axis-aligned boxes, written from how
// the game's scripts use colliders, character controllers, raycasts, triggers and collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        /// <summary>
        /// The world-space box this collider fills.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal bool IsLive => enabled && !destroyed && gameObject.activeInHierarchy;

        internal bool HasRigidbody => gameObject.GetComponent<Rigidbody>() != null;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Ignores the transform's rotation, so the box is the scaled size around the transformed
        /// center. A 2 by 1 by 1 box turned 90 degrees about Y still spans 2 along X here, where
        /// the engine's bounds enclose the rotated box and span 2 along Z.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scaled = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z)));
            }
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// How high a ledge it climbs onto while moving.
        /// </summary>
        private const float StepOffset = 0.3f;
        private const float Skin = 0.001f;

        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center = Vector3.zero;

        public bool isGrounded { get; private set; }

        public override Bounds bounds =>
            new Bounds(transform.position + center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));

        /// <summary>
        /// Moves the transform, then stands it on the highest solid collider under its feet that it
        /// passed through or touches; that sets isGrounded. Does nothing while disabled.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!IsLive)
            {
                return;
            }
            Bounds before = bounds;
            transform.position += motion;
            Bounds after = bounds;
            float ground = float.NegativeInfinity;
            // Only the ground is resolved. Walls, ceilings and boxes whose tops are more than
            // StepOffset above the feet are passed through, where the engine's controller stops
            // against such colliders and slides along them.
            foreach (Collider other in Physics.Live())
            {
                if (other.isTrigger || other.gameObject == gameObject)
                {
                    continue;
                }
                Bounds box = other.bounds;
                bool under = after.min.x < box.max.x && after.max.x > box.min.x && after.min.z < box.max.z && after.max.z > box.min.z;
                if (under && box.max.y <= before.min.y + StepOffset && box.max.y >= after.min.y - Skin)
                {
                    ground = Math.Max(ground, box.max.y);
                }
            }
            isGrounded = !float.IsNegativeInfinity(ground);
            if (isGrounded)
            {
                transform.position += Vector3.up * (ground - after.min.y);
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collision
    {
        internal Collision(Collider other)
        {
            transform = other.transform;
        }

        public Transform transform { get; }
    }

    public struct RaycastHit
    {
        public Vector3 normal;
    }

    public static class Physics
    {
        /// <summary>
        /// Contact reach for collisions: boxes closer than this touch.
        /// </summary>
        private const float ContactOffset = 0.01f;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);

        /// <summary>
        /// The nearest solid collider along the ray, skipping those that contain its origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool hit = false;
            Vector3 dir = direction.normalized;
            foreach (Collider collider in Live())
            {
                Bounds box = collider.bounds;
                // Triggers are always skipped here, where the engine by default also hits triggers
                // unless its query settings say otherwise.
                if (collider.isTrigger || box.Contains(origin))
                {
                    continue;
                }
                if (Enters(box, origin, dir, out float distance, out Vector3 normal) && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hit = true;
                    hitInfo = new RaycastHit { normal = normal };
                }
            }
            return hit;
        }

        private static bool Enters(Bounds box, Vector3 origin, Vector3 dir, out float enter, out Vector3 normal)
        {
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] lo = { box.min.x, box.min.y, box.min.z };
            float[] hi = { box.max.x, box.max.y, box.max.z };
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float near = ((d[axis] > 0f ? lo[axis] : hi[axis]) - o[axis]) / d[axis];
                float far = ((d[axis] > 0f ? hi[axis] : lo[axis]) - o[axis]) / d[axis];
                if (near > enter)
                {
                    enter = near;
                    float[] n = { 0f, 0f, 0f };
                    n[axis] = d[axis] > 0f ? -1f : 1f;
                    normal = new Vector3(n[0], n[1], n[2]);
                }
                exit = Math.Min(exit, far);
            }
            return enter <= exit && enter >= 0f;
        }

        internal static List<Collider> Live()
        {
            var live = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    if (collider.IsLive)
                    {
                        live.Add(collider);
                    }
                }
            }
            return live;
        }

        /// <summary>
        /// After each physics step: OnTriggerEnter/Exit where a collider meets a trigger, and
        /// OnCollisionEnter/Exit where two solid colliders touch, sent to the scripts of both objects.
        /// As in the engine, one side needs a Rigidbody (or, for triggers, a CharacterController). A
        /// pair that ends because a collider was disabled or destroyed ends silently.
        /// </summary>
        internal static void Step()
        {
            List<Collider> live = Live();
            Bounds[] boxes = live.ConvertAll(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A Rigidbody counts whether or not isKinematic is set. So a kinematic body
                    // touching a static collider gets OnCollisionEnter here, where the engine
                    // sends collision messages only when one side is a non-kinematic body.
                    bool moving = a.HasRigidbody || b.HasRigidbody || (trigger && (a is CharacterController || b is CharacterController));
                    if (a.gameObject == b.gameObject || !moving)
                    {
                        continue;
                    }
                    Bounds boxA = boxes[i];
                    if (!trigger)
                    {
                        boxA.Expand(ContactOffset * 2f);
                    }
                    if (boxA.Intersects(boxes[j]) && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            var ended = new List<(Collider, Collider)>();
            foreach ((Collider a, Collider b) pair in touching)
            {
                if (!now.Contains(pair) && pair.a.IsLive && pair.b.IsLive)
                {
                    ended.Add(pair);
                }
            }
            touching = now;
            // Only Enter and Exit are sent. The engine also sends OnTriggerStay and
            // OnCollisionStay on each step while a pair keeps touching.
            foreach ((Collider a, Collider b) in entered)
            {
                Notify(a, b, "Enter");
            }
            foreach ((Collider a, Collider b) in ended)
            {
                Notify(a, b, "Exit");
            }
        }

        private static void Notify(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Engine.SendToObject(a.gameObject, "OnTrigger" + phase, b);
                Engine.SendToObject(b.gameObject, "OnTrigger" + phase, a);
            }
            else
            {
                Engine.SendToObject(a.gameObject, "OnCollision" + phase, new Collision(b));
                Engine.SendToObject(b.gameObject, "OnCollision" + phase, new Collision(a));
            }
        }

        internal static void Reset() => touching = new HashSet<(Collider, Collider)>();
    }
}
