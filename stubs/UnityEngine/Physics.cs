// Stand-in for the Unity engine: minimal physics. A rigidbody's velocity moves its object each fixed step
// (no gravity, no forces, no pushing apart); box colliders are tested for overlap each fixed step and the
// trigger or collision messages go to both objects and to the objects holding their rigidbodies.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [SerializeField] Vector3 m_Velocity;
        /// <summary>
        /// useGravity is stored but never read: each fixed step here moves a body by its velocity
        /// alone, while Unity adds gravity to any body whose useGravity is true.
        /// </summary>
        [SerializeField] bool m_UseGravity = true;

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        // The rigidbody on this object or the nearest parent holding one.
        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                {
                    Rigidbody rb = t.go.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    // What one side of a collision is told about the other side.
    public class Collision
    {
        internal ContactPoint[] contactList;
        internal Collider collider;
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts => contactList;
    }

    public static class Physics
    {
        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) =>
                ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider, Collider) p) =>
                HashCode.Combine(RuntimeHelpers.GetHashCode(p.Item1), RuntimeHelpers.GetHashCode(p.Item2));
        }

        // Pairs overlapping after the last step, and whether they were a trigger pair.
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>(new PairComparer());

        struct Box
        {
            public Vector3 c, half;
            public Vector3[] axes;
        }

        internal static void Reset() => touching.Clear();

        internal static void Step(float dt)
        {
            var colliders = new List<BoxCollider>();
            foreach (GameObject go in Engine.LiveObjects())
                foreach (Component comp in go.components)
                {
                    if (comp is Rigidbody rb && !rb.destroyed)
                        rb.transform.position += rb.velocity * dt;
                    // Only BoxCollider instances are gathered, so any other Collider type never
                    // touches anything here, whereas Unity tests every collider shape.
                    if (comp is BoxCollider bc && bc.enabled && !bc.destroyed) colliders.Add(bc);
                }

            var boxes = new Box[colliders.Count];
            var bodies = new Rigidbody[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                boxes[i] = WorldBox(colliders[i]);
                bodies[i] = colliders[i].Body;
            }

            var now = new Dictionary<(Collider, Collider), bool>(new PairComparer());
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!Overlap(boxes[i], boxes[j])) continue;
                    now[(colliders[i], colliders[j])] = colliders[i].isTrigger || colliders[j].isTrigger;
                }

            var previous = touching;
            touching = now;
            foreach (var pair in now)
            {
                bool stay = previous.ContainsKey(pair.Key);
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, stay ? "Stay" : "Enter");
            }
            foreach (var pair in previous)
            {
                var (a, b) = pair.Key;
                // As in Unity, a collider destroyed, disabled or deactivated leaves without an exit message.
                if (now.ContainsKey(pair.Key) || !Live(a) || !Live(b)) continue;
                Notify(a, b, pair.Value, "Exit");
            }
        }

        static bool Live(Collider c) => !c.destroyed && c.enabled && c.go.IsLive;

        static void Notify(Collider a, Collider b, bool trigger, string phase)
        {
            if (trigger)
            {
                SendTo(a, "OnTrigger" + phase, b);
                SendTo(b, "OnTrigger" + phase, a);
                return;
            }
            Vector3 point = ContactBetween(a, b);
            SendTo(a, "OnCollision" + phase, MakeCollision(b, point));
            SendTo(b, "OnCollision" + phase, MakeCollision(a, point));
        }

        static Collision MakeCollision(Collider other, Vector3 point)
        {
            return new Collision { collider = other, contactList = new[] { new ContactPoint { point = point } } };
        }

        // To the collider's object and, when it is another one, to the object holding its rigidbody.
        static void SendTo(Collider self, string message, object arg)
        {
            if (self.destroyed) return;
            GameObject go = self.gameObject;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed) Engine.Send(c, message, arg);
            Rigidbody rb = self.Body;
            if (rb != null && rb.gameObject != go)
                foreach (Component c in rb.gameObject.components.ToArray()) if (!c.destroyed) Engine.Send(c, message, arg);
        }

        static Box WorldBox(BoxCollider bc)
        {
            Transform t = bc.transform;
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            return new Box
            {
                c = t.TransformPoint(bc.center),
                half = new Vector3(Math.Abs(bc.size.x * s.x), Math.Abs(bc.size.y * s.y), Math.Abs(bc.size.z * s.z)) * 0.5f,
                axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward },
            };
        }

        // Separating axis test of two oriented boxes.
        static bool Overlap(Box a, Box b)
        {
            Vector3 d = b.c - a.c;
            float reach = a.half.magnitude + b.half.magnitude;
            if (d.sqrMagnitude > reach * reach) return false;
            var axes = new List<Vector3>(15);
            axes.AddRange(a.axes);
            axes.AddRange(b.axes);
            foreach (Vector3 u in a.axes)
                foreach (Vector3 v in b.axes)
                {
                    Vector3 x = Vector3.Cross(u, v);
                    if (x.sqrMagnitude > 1e-8f) axes.Add(x.normalized);
                }
            foreach (Vector3 axis in axes)
                if (Math.Abs(Vector3.Dot(d, axis)) > Radius(a, axis) + Radius(b, axis)) return false;
            return true;
        }

        static float Radius(Box b, Vector3 axis) =>
            b.half.x * Math.Abs(Vector3.Dot(b.axes[0], axis)) + b.half.y * Math.Abs(Vector3.Dot(b.axes[1], axis)) +
            b.half.z * Math.Abs(Vector3.Dot(b.axes[2], axis));

        // A point between the boxes: the midpoint of their centres pulled into each box, averaged.
        static Vector3 ContactBetween(Collider a, Collider b)
        {
            Box ba = WorldBox((BoxCollider)a), bb = WorldBox((BoxCollider)b);
            Vector3 mid = (ba.c + bb.c) * 0.5f;
            return (Clamp(ba, mid) + Clamp(bb, mid)) * 0.5f;
        }

        static Vector3 Clamp(Box b, Vector3 p)
        {
            Vector3 d = p - b.c, r = b.c;
            for (int i = 0; i < 3; i++)
            {
                float h = b.half[i];
                r += b.axes[i] * Mathf.Clamp(Vector3.Dot(d, b.axes[i]), -h, h);
            }
            return r;
        }
    }
}
