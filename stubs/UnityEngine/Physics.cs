// Stand-in of the Unity engine's 2D physics: Rigidbody2D, the circle colliders, trigger enter and exit found by overlap
// on each fixed step, and Physics2D's overlap queries with a layer mask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool simulated { get; set; } = true;
        /// <summary>
        /// Moves the transform at once, and MoveRotation likewise turns it at once; Unity's
        /// MovePosition and MoveRotation move the body during the next physics step instead.
        /// </summary>
        public void MovePosition(Vector2 p) { transform.position = new Vector3(p.x, p.y, transform.position.z); }
        public void MoveRotation(float angle) { transform.rotation = Quaternion.Euler(0, 0, angle); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        internal Vector2 Center { get { return transform.position; } }
        internal virtual float Radius { get { return 0; } }
        public Bounds bounds { get { return new Bounds(Center, new Vector3(Radius * 2, Radius * 2, 0)); } }
        internal Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>() ?? GetComponentInParent<Rigidbody2D>(); } }
        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        internal bool Overlaps(Vector2 point, float radius) { return (Center - point).sqrMagnitude <= (Radius + radius) * (Radius + radius); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius { get { return radius * Mathf.Max(Mathf.Abs(transform.localScale.x), Mathf.Abs(transform.localScale.y)); } }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static bool Simulated(Collider2D c) { var rb = c.attachedRigidbody; return rb == null || rb.simulated; }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            var hits = new List<Collider2D>();
            foreach (var c in Runtime.colliders)
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Live && c.Overlaps(point, radius) && Simulated(c)) hits.Add(c);
            return hits.ToArray();
        }

        /// <summary>Sends OnTriggerEnter2D and OnTriggerExit2D for pairs with a trigger and a simulated rigidbody.</summary>
        internal static void Step()
        {
            var live = Runtime.colliders.Where(c => c.Live && Simulated(c)).ToList();
            var body = live.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Only pairs with a script that listens can matter.
            foreach (var a in live.Where(c => c.GetComponents<MonoBehaviour>().Any(m => Runtime.Handles(m, "OnTriggerEnter2D") || Runtime.Handles(m, "OnTriggerExit2D"))))
                foreach (var b in live)
                {
                    if (a == b || (!a.isTrigger && !b.isTrigger)) continue;
                    var ra = body[a]; var rb = body[b];
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (a.Overlaps(b.Center, b.Radius)) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Notify(p, "OnTriggerEnter2D");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) Notify(p, "OnTriggerExit2D");
            touching = now;
        }

        static void Notify((Collider2D a, Collider2D b) p, string message)
        {
            // Only active, enabled scripts get the message here; Unity sends trigger messages to
            // disabled MonoBehaviours too.
            if (!p.a.destroyed) foreach (var m in p.a.gameObject.GetComponents<MonoBehaviour>()) if (m.isActiveAndEnabled) Runtime.Send(m, message, p.b);
            if (!p.b.destroyed) foreach (var m in p.b.gameObject.GetComponents<MonoBehaviour>()) if (m.isActiveAndEnabled) Runtime.Send(m, message, p.a);
        }
    }
}
