// Stand-in for Unity's 2D physics: bodies moved by velocity, trigger messages and raycasts against
// axis-aligned box colliders. Nothing blocks a body.
using System;
using System.Collections.Generic;
using System.Linq;
using Host;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual bool Bounds(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }

        internal bool Contains(Vector2 p)
        {
            Vector2 min, max;
            return Bounds(out min, out max) && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// These bounds ignore the transform's rotation, so a turned box keeps its unturned extent;
        /// a Unity BoxCollider2D turns with its transform.
        /// </summary>
        internal override bool Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector2 half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            Vector2 centre = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            min = centre - half;
            max = centre + half;
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static bool Live(Collider2D c) { return c.enabled && c.gameObject.alive; }

        static List<Collider2D> Colliders() { return Engine.Live<Collider2D>().Where(c => c.enabled).ToList(); }

        internal static void Reset() { touching.Clear(); }

        internal static void Step()
        {
            // Bodies move by velocity alone, with no gravity and no contacts, whereas Unity pulls
            // a dynamic body down by default and stops it at solid colliders.
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
                body.transform.position += (Vector3)(body.velocity * Engine.FrameTime);

            var now = new HashSet<(Collider2D, Collider2D)>();
            List<Collider2D> colliders = Colliders();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (!Live(a) || !Live(b) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Send(a, "OnTriggerEnter2D", b);
                        Send(b, "OnTriggerEnter2D", a);
                    }
                    Send(a, "OnTriggerStay2D", b);
                    Send(b, "OnTriggerStay2D", a);
                }
            // Pairs that stop overlapping simply drop out of the set, so no OnTriggerExit2D is
            // ever sent, unlike Unity.
            touching = now;
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (!Live(to) || !Live(other)) return;
            foreach (MonoBehaviour script in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                Engine.Message(script, message, other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 aMin, aMax, bMin, bMax;
            return a.Bounds(out aMin, out aMax) && b.Bounds(out bMin, out bMax)
                && aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            float nearest = distance;
            foreach (Collider2D c in Colliders())
            {
                Vector2 min, max;
                // A collider holding the origin is skipped, whereas Unity by default reports it as
                // a hit at the origin.
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.Contains(origin) || !c.Bounds(out min, out max))
                    continue;
                float enter = 0, exit = distance;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit))
                    continue;
                if (enter <= nearest)
                {
                    nearest = enter;
                    hit.collider = c;
                    hit.point = origin + dir * enter;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(dir) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>The static colliders: not a trigger, no Rigidbody2D.</summary>
        internal static List<Collider2D> Static()
        {
            return Colliders().Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
        }
    }
}
