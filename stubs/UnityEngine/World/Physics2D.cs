// Stand-in for UnityEngine.Physics2D (Unity engine).
//
// Once per frame (Engine.BeforeUpdate) the stand-in moves every Rigidbody2D by its velocity, then
// finds the overlapping pairs among the enabled colliders of active objects (boxes as axis-aligned
// boxes in world space, circles as circles, both scaled by the object's lossy scale) where at least
// one side has a Rigidbody2D, and sends OnTriggerEnter2D/Stay2D/Exit2D(Collider2D) (or
// OnCollisionEnter2D/Stay2D/Exit2D(Collision2D) when neither collider is a trigger) to the objects
// of both colliders and of their rigidbodies. There is no collision response: bodies pass through
// each other. Raycast uses the same shapes (a zero direction or distance tests the point itself).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly List<Collider2D> Colliders = new List<Collider2D>();
        private static readonly HashSet<Collider2D> ColliderSet = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
        private static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        private static readonly HashSet<Rigidbody2D> BodySet = new HashSet<Rigidbody2D>(ReferenceEqualityComparer.Instance);
        private static Dictionary<Pair, bool> _contacts = new Dictionary<Pair, bool>();
        private static readonly Dictionary<Type, HashSet<string>> Handlers = new Dictionary<Type, HashSet<string>>();

        static Physics2D()
        {
            Engine.BeforeUpdate += Step;
            Engine.Resetting += Clear;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = direction.magnitude;
            bool pointQuery = length < 1e-8f || distance <= 0f;
            Vector2 unit = pointQuery ? Vector2.zero : direction / length;
            RaycastHit2D best = default(RaycastHit2D);
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D collider in LiveColliders())
            {
                if (!InMask(collider, layerMask))
                {
                    continue;
                }
                if (pointQuery)
                {
                    if (collider.ContainsPoint(origin))
                    {
                        return new RaycastHit2D(collider, origin, Vector2.zero, 0f, 0f);
                    }
                    continue;
                }
                Vector2 normal;
                float t = collider.RayEntry(origin, unit, out normal);
                if (t >= 0f && t <= distance && t < bestDistance)
                {
                    bestDistance = t;
                    float fraction = float.IsInfinity(distance) ? 0f : t / distance;
                    best = new RaycastHit2D(collider, origin + unit * t, normal, t, fraction);
                }
            }
            return best;
        }

        // ---- registry (colliders and bodies register from Awake/OnEnable, leave in OnDestroy) ----

        internal static void Register(Collider2D collider)
        {
            if (ColliderSet.Add(collider))
            {
                Colliders.Add(collider);
            }
        }

        internal static void Unregister(Collider2D collider)
        {
            if (ColliderSet.Remove(collider))
            {
                Colliders.Remove(collider);
            }
        }

        internal static void Register(Rigidbody2D body)
        {
            if (BodySet.Add(body))
            {
                Bodies.Add(body);
            }
        }

        internal static void Unregister(Rigidbody2D body)
        {
            if (BodySet.Remove(body))
            {
                Bodies.Remove(body);
            }
        }

        private static void Clear()
        {
            Colliders.Clear();
            ColliderSet.Clear();
            Bodies.Clear();
            BodySet.Clear();
            _contacts = new Dictionary<Pair, bool>();
        }

        // ---- per frame ----

        private static void Step()
        {
            // Bodies move by this frame's deltaTime once per frame, while Unity steps 2D physics
            // at the fixed timestep, which can run several times or not at all in a frame.
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Bodies.ToArray())
            {
                if (body == null)
                {
                    Unregister(body);
                    continue;
                }
                if (body.gameObject.activeInHierarchy)
                {
                    body.StandInStep(dt);
                }
            }

            List<Collider2D> live = LiveColliders();
            Rigidbody2D[] bodies = new Rigidbody2D[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                Rigidbody2D body = live[i].attachedRigidbody;
                bodies[i] = body != null && body.simulated ? body : null;
            }

            Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    // Any pair where either side has a simulated Rigidbody2D counts here, whatever
                    // its bodyType, unlike Unity, which reports no contacts between two Static
                    // bodies and reports collisions involving Kinematic bodies with other
                    // Kinematic or Static ones only when useFullKinematicContacts is set.
                    if (bodies[i] == null && bodies[j] == null)
                    {
                        continue;
                    }
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j]))
                    {
                        continue;
                    }
                    if (Overlaps(live[i], live[j]))
                    {
                        now[new Pair(live[i], live[j])] = live[i].isTrigger || live[j].isTrigger;
                    }
                }
            }

            Dictionary<Pair, bool> before = _contacts;
            _contacts = now;
            foreach (KeyValuePair<Pair, bool> contact in now)
            {
                bool stay = before.ContainsKey(contact.Key);
                Notify(contact.Key, contact.Value, stay ? "Stay2D" : "Enter2D");
            }
            foreach (KeyValuePair<Pair, bool> contact in before)
            {
                if (!now.ContainsKey(contact.Key))
                {
                    Notify(contact.Key, contact.Value, "Exit2D");
                }
            }
        }

        private static List<Collider2D> LiveColliders()
        {
            List<Collider2D> live = new List<Collider2D>(Colliders.Count);
            foreach (Collider2D collider in Colliders.ToArray())
            {
                if (collider == null)
                {
                    Unregister(collider);
                    continue;
                }
                if (collider.enabled && collider.gameObject.activeInHierarchy)
                {
                    live.Add(collider);
                }
            }
            return live;
        }

        private static bool InMask(Collider2D collider, int layerMask)
        {
            return (layerMask & (1 << collider.gameObject.layer)) != 0;
        }

        private static bool Overlaps(Collider2D a, Collider2D b)
        {
            CircleCollider2D circleA = a as CircleCollider2D;
            CircleCollider2D circleB = b as CircleCollider2D;
            if (circleA != null && circleB != null)
            {
                float r = circleA.WorldRadius + circleB.WorldRadius;
                return (circleA.WorldCenter - circleB.WorldCenter).sqrMagnitude < r * r;
            }
            if (circleA != null || circleB != null)
            {
                CircleCollider2D circle = circleA ?? circleB;
                Collider2D box = circleA != null ? b : a;
                Vector2 min;
                Vector2 max;
                box.WorldBox(out min, out max);
                Vector2 center = circle.WorldCenter;
                Vector2 closest = new Vector2(Mathf.Clamp(center.x, min.x, max.x), Mathf.Clamp(center.y, min.y, max.y));
                float r = circle.WorldRadius;
                return (center - closest).sqrMagnitude < r * r;
            }
            Vector2 minA;
            Vector2 maxA;
            Vector2 minB;
            Vector2 maxB;
            a.WorldBox(out minA, out maxA);
            b.WorldBox(out minB, out maxB);
            return minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y;
        }

        private static void Notify(Pair pair, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            if (trigger)
            {
                Send(pair.A, message, pair.B);
                Send(pair.B, message, pair.A);
            }
            else
            {
                SendCollision(pair.A, message, pair.B);
                SendCollision(pair.B, message, pair.A);
            }
        }

        private static void Send(Collider2D receiver, string message, Collider2D other)
        {
            if (receiver == null || other == null)
            {
                return;
            }
            foreach (GameObject target in Receivers(receiver))
            {
                if (HasHandler(target, message))
                {
                    target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private static void SendCollision(Collider2D receiver, string message, Collider2D other)
        {
            if (receiver == null || other == null)
            {
                return;
            }
            foreach (GameObject target in Receivers(receiver))
            {
                if (HasHandler(target, message))
                {
                    // Each receiver gets a fresh, empty Collision2D, unlike Unity, where it
                    // carries the other collider, the contact points and the relative velocity.
                    target.SendMessage(message, new Collision2D(), SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // The collider's object, and its rigidbody's object when that is another one (as Unity does).
        private static List<GameObject> Receivers(Collider2D collider)
        {
            List<GameObject> targets = new List<GameObject>(2);
            GameObject own = collider.gameObject;
            if (own.activeInHierarchy)
            {
                targets.Add(own);
            }
            Rigidbody2D body = collider.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, own) && body.gameObject.activeInHierarchy)
            {
                targets.Add(body.gameObject);
            }
            return targets;
        }

        private static bool HasHandler(GameObject target, string message)
        {
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component != null && Methods(component.GetType()).Contains(message))
                {
                    return true;
                }
            }
            return false;
        }

        private static HashSet<string> Methods(Type type)
        {
            HashSet<string> names;
            if (Handlers.TryGetValue(type, out names))
            {
                return names;
            }
            names = new HashSet<string>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name.StartsWith("OnTrigger", StringComparison.Ordinal) || method.Name.StartsWith("OnCollision", StringComparison.Ordinal))
                    {
                        names.Add(method.Name);
                    }
                }
            }
            Handlers[type] = names;
            return names;
        }

        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D A;
            public readonly Collider2D B;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair other)
            {
                return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B);
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) * 31 + RuntimeHelpers.GetHashCode(B);
            }
        }
    }
}
