// Stand-in for the engine's 2D physics: axis-aligned boxes without rotation. Dynamic bodies fall,
// move and are pushed out of the solid colliders of no Dynamic body; casts find the nearest
// collider on the mask; contacts send the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed here, unlike Unity, whose Physics2D.gravity can be set and is (0,
        /// -9.81) by default.
        /// </summary>
        private const float Gravity = -9.81f;
        private const float Touch = 0.001f;

        private static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            BoxCast(origin, Vector2.zero, 0f, direction, distance, layerMask);

        /// <summary>The nearest collider that the box meets when swept; one it starts in is at 0.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            // The angle argument is ignored, unlike Unity, which turns the box by it.
            float length = direction.magnitude;
            Vector2 dir = length > 0f ? direction / length : Vector2.zero;
            var best = new RaycastHit2D();
            float bestDistance = float.MaxValue;

            foreach (Collider2D collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;

                Bounds b = collider.bounds;
                float tMin = 0f;
                float tMax = distance;
                if (!Slab(origin.x, dir.x, b.min.x - size.x / 2f, b.max.x + size.x / 2f, ref tMin, ref tMax) ||
                    !Slab(origin.y, dir.y, b.min.y - size.y / 2f, b.max.y + size.y / 2f, ref tMin, ref tMax))
                    continue;

                if (tMin < bestDistance)
                {
                    bestDistance = tMin;
                    // Only the collider and distance are filled; Unity's hit also gives the point
                    // and the normal.
                    best = new RaycastHit2D { collider = collider, distance = tMin };
                }
            }
            return best;
        }

        private static bool Slab(float start, float dir, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(dir) < 1e-6f)
                return start >= min && start <= max;

            float t1 = (min - start) / dir;
            float t2 = (max - start) / dir;
            if (t1 > t2)
                (t1, t2) = (t2, t1);
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }

        /// <summary>The colliders on the mask whose boxes meet the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c =>
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    return false;
                Bounds b = c.bounds;
                float dx = Math.Max(b.min.x - point.x, Math.Max(0f, point.x - b.max.x));
                float dy = Math.Max(b.min.y - point.y, Math.Max(0f, point.y - b.max.y));
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        private static List<Collider2D> Colliders() => World.Components().OfType<Collider2D>().Where(c => c.InPlay).ToList();

        internal static void Clear() => contacts.Clear();

        /// <summary>One physics step: move the Dynamic bodies, push them out, then the contacts.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> colliders = Colliders();
            var owners = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Rigidbody2D> bodies = World.Components().OfType<Rigidbody2D>()
                                            .Where(b => b.gameObject.activeInHierarchy && b.bodyType == RigidbodyType2D.Dynamic).ToList();

            foreach (Rigidbody2D body in bodies)
            {
                body.linearVelocity.y += Gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.linearVelocity * dt);
                body.impactVelocity = body.linearVelocity;
            }

            // Dynamic bodies never push each other here, unlike Unity, where two Dynamic bodies
            // collide.
            List<Collider2D> solids = colliders.Where(c => !c.isTrigger && (owners[c] == null || owners[c].bodyType != RigidbodyType2D.Dynamic)).ToList();
            foreach (Rigidbody2D body in bodies)
            {
                foreach (Collider2D own in colliders.Where(c => !c.isTrigger && owners[c] == body))
                {
                    foreach (Collider2D solid in solids)
                        PushOut(body, own, solid);
                }
            }

            SendContacts(colliders, owners);
        }

        private static void PushOut(Rigidbody2D body, Collider2D own, Collider2D solid)
        {
            Bounds a = own.bounds;
            Bounds b = solid.bounds;
            float left = a.max.x - b.min.x;
            float right = b.max.x - a.min.x;
            float below = a.max.y - b.min.y;
            float above = b.max.y - a.min.y;
            if (left <= Touch || right <= Touch || below <= Touch || above <= Touch)
                return;

            float x = left < right ? -left : right;
            float y = below < above ? -below : above;
            if (Math.Abs(x) < Math.Abs(y))
            {
                body.transform.position += new Vector3(x, 0f);
                body.linearVelocity.x = 0f;
            }
            else
            {
                body.transform.position += new Vector3(0f, y);
                body.linearVelocity.y = 0f;
            }
        }

        private static bool Meet(Bounds a, Bounds b) =>
            a.min.x <= b.max.x + Touch && b.min.x <= a.max.x + Touch &&
            a.min.y <= b.max.y + Touch && b.min.y <= a.max.y + Touch;

        private static void SendContacts(List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> owners)
        {
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = owners[a];
                    Rigidbody2D bodyB = owners[b];
                    // Any two colliders with different bodies make a contact here, Kinematic or
                    // Static ones too; by default, Unity sends solid contacts only when a Dynamic
                    // body takes part.
                    if ((bodyA == null && bodyB == null) || ReferenceEquals(bodyA, bodyB) || !Meet(a.bounds, b.bounds))
                        continue;
                    now[(a, b)] = a.isTrigger || b.isTrigger;
                }
            }

            var previous = contacts;
            contacts = now;
            foreach (var pair in previous)
            {
                if (!now.TryGetValue(pair.Key, out bool trigger) || trigger != pair.Value)
                    Message(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            }
            foreach (var pair in now)
            {
                bool stays = previous.TryGetValue(pair.Key, out bool trigger) && trigger == pair.Value;
                Message(pair.Key.Item1, pair.Key.Item2, pair.Value, stays ? "Stay" : "Enter");
            }
        }

        private static void Message(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        /// <summary>Tells the collider's object, and its body's object when that is another.</summary>
        private static void Deliver(Collider2D own, Collider2D other, bool trigger, string phase)
        {
            if (own.destroyed)
                return;

            Rigidbody2D ownBody = own.attachedRigidbody;
            object argument = other;
            if (!trigger)
            {
                Rigidbody2D otherBody = other.attachedRigidbody;
                argument = new Collision2D
                {
                    collider = other,
                    otherCollider = own,
                    gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
                    relativeVelocity = (otherBody != null ? otherBody.impactVelocity : Vector2.zero) - (ownBody != null ? ownBody.impactVelocity : Vector2.zero)
                };
            }

            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            // SendMessage here skips disabled scripts, unlike Unity, which also sends collision
            // and trigger messages to disabled MonoBehaviours.
            own.gameObject.SendMessage(message, argument);
            if (ownBody != null && !ReferenceEquals(ownBody.gameObject, own.gameObject))
                ownBody.gameObject.SendMessage(message, argument);
        }
    }
}
