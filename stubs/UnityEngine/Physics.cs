// Plain stand-in of the Unity engine's physics: rigidbodies integrated each fixed step with no world gravity,
// box and sphere colliders as axis-aligned boxes and spheres, collision and trigger events honouring the layer
// matrix, a body stopping where it hits a solid collider, raycasts, overlap spheres and fixed joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Vector3 pendingAcceleration, pendingAngular, lastForce;
        /// <summary>
        /// Bodies here sleep only when Sleep is called, whereas Unity also puts a body to sleep by
        /// itself once its motion falls below the sleep threshold.
        /// </summary>
        bool sleeping;

        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            lastForce += f;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += f / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * f, mode); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }
        // Rotation is about z only; the moment of inertia is taken as the mass.
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: pendingAngular += t / mass; break;
                case ForceMode.Acceleration: pendingAngular += t; break;
                case ForceMode.Impulse: angularVelocity += t / mass; break;
                default: angularVelocity += t; break;
            }
        }
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * t, mode); }

        /// <summary>Pushes away from the blast, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            // upwardsModifier is ignored here, whereas Unity uses it to shift the apparent blast
            // point down so that the push also lifts the body.
            Vector3 d = transform.position - position;
            float dist = d.magnitude;
            if (radius > 0 && dist > radius) return;
            float scale = radius > 0 ? 1 - dist / radius : 1;
            AddForce(d.normalized * force * scale, mode);
        }

        internal bool Moving { get { return !sleeping && !isKinematic && (constraints & RigidbodyConstraints.FreezeAll) != RigidbodyConstraints.FreezeAll; } }

        internal void Integrate(float dt)
        {
            velocity += pendingAcceleration * dt;
            angularVelocity += pendingAngular * dt;
            pendingAcceleration = Vector3.zero;
            pendingAngular = Vector3.zero;
            velocity *= Mathf.Clamp(1 - drag * dt, 0, 1);
            angularVelocity *= Mathf.Clamp(1 - angularDrag * dt, 0, 1);
            angularVelocity = new Vector3(0, 0, Mathf.Clamp(angularVelocity.z, -maxAngularVelocity, maxAngularVelocity));
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity = Vector3.zero;
            transform.position += velocity * dt;
            if (angularVelocity.z != 0)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.z * dt * Mathf.Rad2Deg, Vector3.forward) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        internal Vector3 min, max;
        long boundsVersion = -1;
        internal void Refresh()
        {
            long v = transform.ChainVersion;
            if (v == boundsVersion) return;
            boundsVersion = v;
            UpdateBounds();
        }
        internal virtual void UpdateBounds() { }
        internal virtual float SqrDistance(Vector3 p)
        {
            Vector3 c = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (p - c).sqrMagnitude;
        }
        internal virtual bool RayHit(Ray ray, out float distance)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            distance = 0;
            for (int a = 0; a < 3; a++)
            {
                float o = a == 0 ? ray.origin.x : a == 1 ? ray.origin.y : ray.origin.z;
                float d = a == 0 ? ray.direction.x : a == 1 ? ray.direction.y : ray.direction.z;
                float lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            // A ray that starts inside a collider does not hit it, as in Unity.
            return tmin > 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void UpdateBounds()
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                Vector3 w = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 worldCenter;
        internal float worldRadius;
        internal override void UpdateBounds()
        {
            Vector3 s = transform.lossyScale;
            worldCenter = transform.TransformPoint(center);
            worldRadius = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 r = new Vector3(worldRadius, worldRadius, worldRadius);
            min = worldCenter - r; max = worldCenter + r;
        }
        internal override float SqrDistance(Vector3 p)
        {
            float d = Math.Max(0, (p - worldCenter).magnitude - worldRadius);
            return d * d;
        }
        internal override bool RayHit(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - worldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - worldRadius * worldRadius;
            float disc = b * b - c;
            distance = 0;
            if (disc < 0 || c < 0) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0) t = -b + Mathf.Sqrt(disc);
            if (t < 0) return false;
            distance = Math.Max(0, -b - Mathf.Sqrt(disc));
            return true;
        }
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = float.PositiveInfinity;
        public bool enablePreprocessing = true;
        internal bool anchored;
        internal Rigidbody anchoredTo;
        internal Vector3 offset, worldPosition;
        internal Quaternion relRotation;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly bool[,] ignored = new bool[32, 32];
        static readonly HashSet<long> contacts = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> contactPairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        internal static void Reset() { Array.Clear(ignored, 0, ignored.Length); contacts.Clear(); contactPairs.Clear(); }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { ignored[a, b] = ignore; ignored[b, a] = ignore; }

        static List<Collider> Colliders()
        {
            List<Collider> r = Engine.Live(Engine.colliders);
            r.RemoveAll(c => !c.enabled);
            foreach (Collider c in r) c.Refresh();
            return r;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                float d;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.RayHit(ray, out d) || d > best) continue;
                best = d;
                hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hit.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            List<Collider> r = new List<Collider>();
            foreach (Collider c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.SqrDistance(position) <= radius * radius) r.Add(c);
            return r.ToArray();
        }

        // Whether the shapes come within skin of each other (skin 0: whether they overlap).
        static bool Touching(Collider a, Collider b, float skin = 0)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null) return (sa.worldCenter - sb.worldCenter).magnitude < sa.worldRadius + sb.worldRadius + skin;
            if (sa != null) return b.SqrDistance(sa.worldCenter) < (sa.worldRadius + skin) * (sa.worldRadius + skin);
            if (sb != null) return a.SqrDistance(sb.worldCenter) < (sb.worldRadius + skin) * (sb.worldRadius + skin);
            return a.min.x < b.max.x + skin && a.max.x > b.min.x - skin && a.min.y < b.max.y + skin && a.max.y > b.min.y - skin && a.min.z < b.max.z + skin && a.max.z > b.min.z - skin;
        }

        const float Skin = 0.05f;

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        /// <summary>One fixed step: integrate, hold joints, then find the contacts that began or ended.</summary>
        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = Engine.Live(Engine.bodies);
            Dictionary<Rigidbody, Vector3> before = new Dictionary<Rigidbody, Vector3>();
            foreach (Rigidbody rb in bodies)
            {
                if (!rb.Moving) { rb.pendingAcceleration = rb.pendingAngular = Vector3.zero; continue; }
                before[rb] = rb.transform.position;
                rb.Integrate(dt);
            }
            foreach (Rigidbody rb in bodies) if (rb.gameObject.components.Exists(c => c is FixedJoint)) HoldJoints(rb);
            foreach (Rigidbody rb in bodies) rb.lastForce = Vector3.zero;

            List<Collider> all = Colliders();
            Dictionary<Collider, Rigidbody> owner = new Dictionary<Collider, Rigidbody>();
            Func<Collider, Rigidbody> ownerOf = c => { Rigidbody r; if (!owner.TryGetValue(c, out r)) owner[c] = r = c.attachedRigidbody; return r; };
            List<Collider> moving = new List<Collider>();
            foreach (Rigidbody rb in before.Keys)
                foreach (Collider c in rb.GetComponentsInChildren<Collider>())
                    if (c.enabled && ownerOf(c) == rb) moving.Add(c);
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> began = new List<KeyValuePair<Collider, Collider>>();
            // A moving body may not move into a solid collider it was clear of: it stops at its edge.
            Dictionary<Rigidbody, List<Collider>> blocked = new Dictionary<Rigidbody, List<Collider>>();
            foreach (Collider a in moving)
            {
                Rigidbody ra = ownerOf(a);
                foreach (Collider b in all)
                {
                    if (a == b || ignored[a.gameObject.layer, b.gameObject.layer] || !Touching(a, b, Skin)) continue;
                    Rigidbody rbb = ownerOf(b);
                    if (ra == rbb) continue;
                    if (rbb != null && before.ContainsKey(rbb) && b.GetInstanceID() < a.GetInstanceID()) continue;
                    long k = Key(a, b);
                    now.Add(k);
                    if (!contacts.Contains(k)) began.Add(new KeyValuePair<Collider, Collider>(a, b));
                    if (a.isTrigger || b.isTrigger || !Touching(a, b) || TouchedBefore(a, ra, b, rbb, before)) continue;
                    Block(blocked, ra, b);
                    if (rbb != null && before.ContainsKey(rbb)) Block(blocked, rbb, a);
                }
            }
            // Contacts between bodies that did not move this step stay as they were.
            foreach (long k in contacts)
            {
                KeyValuePair<Collider, Collider> p;
                if (now.Contains(k) || !contactPairs.TryGetValue(k, out p)) continue;
                bool still = p.Key && p.Value && p.Key.enabled && p.Value.enabled && p.Key.gameObject.activeInHierarchy && p.Value.gameObject.activeInHierarchy;
                Rigidbody ka = still ? p.Key.attachedRigidbody : null, kb = still ? p.Value.attachedRigidbody : null;
                if (still && (ka == null || !before.ContainsKey(ka)) && (kb == null || !before.ContainsKey(kb))) now.Add(k);
            }
            List<KeyValuePair<Collider, Collider>> ended = new List<KeyValuePair<Collider, Collider>>();
            foreach (long k in contacts) if (!now.Contains(k)) ended.Add(contactPairs[k]);
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (KeyValuePair<Collider, Collider> p in began) contactPairs[Key(p.Key, p.Value)] = p;
            foreach (KeyValuePair<Collider, Collider> p in ended) contactPairs.Remove(Key(p.Key, p.Value));

            // Only Enter messages are raised when a contact begins; Unity also sends OnTriggerStay
            // and OnCollisionStay on every physics step while a contact lasts.
            foreach (KeyValuePair<Collider, Collider> p in began)
            {
                Collider a = p.Key, b = p.Value;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                    continue;
                }
                Rigidbody ra = ownerOf(a), rbb = ownerOf(b);
                Vector3 rel = (ra != null ? ra.velocity : Vector3.zero) - (rbb != null ? rbb.velocity : Vector3.zero);
                Send(a, "OnCollisionEnter", new Collision { collider = b, rigidbody = rbb, relativeVelocity = rel });
                Send(b, "OnCollisionEnter", new Collision { collider = a, rigidbody = ra, relativeVelocity = -rel });
            }
            foreach (KeyValuePair<Rigidbody, List<Collider>> stop in blocked) StopAtEdge(stop.Key, before[stop.Key], stop.Value);
            foreach (KeyValuePair<Collider, Collider> p in ended)
            {
                // An ended contact between solid colliders sends nothing here, while Unity sends
                // OnCollisionExit for it; only pairs with a trigger get OnTriggerExit.
                if (!p.Key || !p.Value || !(p.Key.isTrigger || p.Value.isTrigger)) continue;
                Send(p.Key, "OnTriggerExit", p.Value);
                Send(p.Value, "OnTriggerExit", p.Key);
            }
        }

        static void Block(Dictionary<Rigidbody, List<Collider>> blocked, Rigidbody rb, Collider by)
        {
            List<Collider> list;
            if (!blocked.TryGetValue(rb, out list)) blocked[rb] = list = new List<Collider>();
            list.Add(by);
        }

        // Moves the body back along this step's path to where it clears what blocked it, and stops it.
        static void StopAtEdge(Rigidbody rb, Vector3 from, List<Collider> blockers)
        {
            if (!rb) return;
            Vector3 to = rb.transform.position;
            Collider[] own = Array.FindAll(rb.GetComponentsInChildren<Collider>(), c => c.enabled && !c.isTrigger);
            float clear = 0, hit = 1;
            for (int i = 0; i < 6; i++)
            {
                float t = (clear + hit) / 2;
                rb.transform.position = from + (to - from) * t;
                bool overlaps = false;
                foreach (Collider c in own) { c.Refresh(); foreach (Collider b in blockers) if (b && Touching(c, b)) overlaps = true; }
                if (overlaps) hit = t; else clear = t;
            }
            rb.transform.position = from + (to - from) * clear;
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }

        // Whether the two already touched where their bodies stood before this step: a body that starts moving
        // out of a pile is not stopped by what it lay against.
        static bool TouchedBefore(Collider a, Rigidbody ra, Collider b, Rigidbody rb, Dictionary<Rigidbody, Vector3> before)
        {
            Rigidbody[] moved = new[] { ra, rb };
            Vector3[] now = new Vector3[2];
            for (int i = 0; i < 2; i++)
                if (moved[i] != null && before.ContainsKey(moved[i])) { now[i] = moved[i].transform.position; moved[i].transform.position = before[moved[i]]; }
            a.Refresh(); b.Refresh();
            bool touched = Touching(a, b);
            for (int i = 0; i < 2; i++)
                if (moved[i] != null && before.ContainsKey(moved[i])) moved[i].transform.position = now[i];
            a.Refresh(); b.Refresh();
            return touched;
        }

        // To the collider's own object and to its body's object, as Unity sends them.
        static void Send(Collider c, string message, object arg)
        {
            if (!c) return;
            List<GameObject> targets = new List<GameObject> { c.gameObject };
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (Component comp in go.components.ToArray())
                    if (comp is MonoBehaviour && ((MonoBehaviour)comp).enabled && !comp.destroyed) Engine.Call(comp, message, arg);
        }

        static void HoldJoints(Rigidbody rb)
        {
            foreach (FixedJoint j in rb.gameObject.GetComponents<FixedJoint>())
            {
                Rigidbody other = j.connectedBody;
                if (!j.anchored || j.anchoredTo != other)
                {
                    j.anchored = true;
                    j.anchoredTo = other;
                    j.worldPosition = rb.transform.position;
                    if (other != null)
                    {
                        j.offset = other.transform.InverseTransformPoint(rb.transform.position);
                        j.relRotation = Quaternion.Inverse(other.transform.rotation) * rb.transform.rotation;
                    }
                }
                // The joint breaks on the sum of the forces added to either body through AddForce
                // this step, in any ForceMode, rather than on the force the joint itself has to
                // bear, as in Unity.
                if (rb.lastForce.magnitude > j.breakForce || (other != null && other.lastForce.magnitude > j.breakForce))
                {
                    Object.Destroy(j);
                    foreach (Component comp in rb.gameObject.components.ToArray())
                        if (comp is MonoBehaviour) Engine.Call(comp, "OnJointBreak", j.breakForce);
                    continue;
                }
                if (other == null)
                {
                    if (ReferenceEquals(other, null)) { rb.transform.position = j.worldPosition; rb.velocity = Vector3.zero; }
                    continue;
                }
                rb.transform.position = other.transform.TransformPoint(j.offset);
                rb.transform.rotation = other.transform.rotation * j.relRotation;
                rb.velocity = other.velocity;
            }
        }
    }
}
