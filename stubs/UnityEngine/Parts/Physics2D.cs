// Stand-in for the Unity engine: Physics2D queries and trigger messages, without a solver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static HashSet<Pair> s_touching = new HashSet<Pair>();

        /// <summary>Colliders whose shape holds the point, by increasing z.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Query(layerMask, c => c.OverlapPoint(point));
        }

        /// <summary>Colliders whose bounds meet the box with corners a and b, by increasing z.</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            var area = new Bounds();
            area.SetMinMax(new Vector3(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y), 0f),
                new Vector3(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y), 0f));
            // Tests collider bounds, not shapes, so a circle's empty corners count as hits.
            // Unity's OverlapAreaAll tests the shapes themselves.
            return Query(layerMask, c => Overlaps2D(c.bounds, area));
        }

        static Collider2D[] Query(int layerMask, Func<Collider2D, bool> hit)
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && hit(c))
                    list.Add(c);
            }
            // OrderBy is stable: equal depths keep their scene order.
            return list.OrderBy(c => c.transform.position.z).ToArray();
        }

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled)
                    list.Add(c);
            }
            return list;
        }

        static bool Overlaps2D(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y;
        }

        /// <summary>One physics step: pending body moves, then OnTriggerEnter2D for pairs that have just begun to overlap.</summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                body.ApplyMoves();

            List<Collider2D> all = Colliders();
            var bounds = all.ConvertAll(c => c.bounds);
            var bodies = all.ConvertAll(c => c.attachedRigidbody);
            var now = new HashSet<Pair>();
            var entered = new List<Pair>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger)
                        continue;
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    // Unlike Unity, the layer collision matrix is never consulted, and overlap is
                    // judged on world bounding boxes rather than on shapes.
                    if ((!ra && !rb) || (ra && ra == rb) || !Overlaps2D(bounds[i], bounds[j]))
                        continue;
                    var pair = new Pair(a, b);
                    now.Add(pair);
                    if (!s_touching.Contains(pair))
                        entered.Add(pair);
                }
            }
            s_touching = now;
            // Only OnTriggerEnter2D is sent. Unity also sends OnTriggerStay2D and OnTriggerExit2D,
            // and collision messages for pairs without a trigger.
            foreach (Pair p in entered)
            {
                SendEnter(p.a, p.b);
                SendEnter(p.b, p.a);
            }
        }

        static void SendEnter(Collider2D self, Collider2D other)
        {
            if (!self || !other)
                return;
            GameObject go = self.gameObject;
            Rigidbody2D body = self.attachedRigidbody;
            go.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
            if (body && body.gameObject != go && other)
                body.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
        }

        struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D a;
            public readonly Collider2D b;

            public Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object o) { return o is Pair p && Equals(p); }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
