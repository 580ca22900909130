// Stand-in for the Unity engine's 2D physics, written from the game's own calls: gravity on rigidbodies and
// trigger overlaps of circle and box colliders. Every collider is a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract Vector2 Extent(Vector2 scale);
        internal Vector2 extent => Extent(new Vector2(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y)));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Extent(Vector2 s) => new Vector2(radius, radius) * Math.Max(s.x, s.y);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Extent(Vector2 s) => new Vector2(size.x * s.x / 2, size.y * s.y / 2);
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static void Step()
        {
            foreach (var b in Engine.Running(true)) Engine.Send(b, "FixedUpdate");
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Gravity is fixed at 9.81 downward in this stub, while Unity reads the settable
                // Physics2D.gravity.
                body.velocity.y -= 9.81f * body.gravityScale * Time.fixedDeltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
            }
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (ignored.Contains((pair.Item1.gameObject.layer, pair.Item2.gameObject.layer)) || !Overlap(pair.Item1, pair.Item2)) continue;
                    now.Add(pair);
                    if (!touching.Contains(pair)) Tell(pair.Item1, pair.Item2, "OnTriggerEnter2D");
                    Tell(pair.Item1, pair.Item2, "OnTriggerStay2D");
                }
            // Pairs that stop overlapping just drop out of the set, so OnTriggerExit2D is never
            // sent, unlike Unity.
            touching = now;
        }

        // A collider that an earlier message disabled sends nothing more.
        static void Tell(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (a.enabled && b.enabled) Engine.Send(script, message, other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D) (a, b) = (b, a);
            Vector2 d = a.transform.position - b.transform.position;
            Vector2 ea = a.extent, eb = b.extent;
            if (a is BoxCollider2D) return Math.Abs(d.x) <= ea.x + eb.x && Math.Abs(d.y) <= ea.y + eb.y;
            if (b is CircleCollider2D) return d.sqrMagnitude <= (ea.x + eb.x) * (ea.x + eb.x);
            var nearest = new Vector2(Math.Clamp(d.x, -eb.x, eb.x), Math.Clamp(d.y, -eb.y, eb.y));
            return (d - nearest).sqrMagnitude <= ea.x * ea.x;
        }

        internal static void Reset() => touching.Clear();
    }
}
