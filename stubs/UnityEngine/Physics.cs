// Stand-in for Unity's physics: colliders as world boxes, rigidbodies without forces, ray and sphere
// queries against the boxes, and the fixed step's trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// Impulse is the only mode here; Unity's ForceMode also has Force, Acceleration and
    /// VelocityChange, and Force is its default.
    /// </summary>
    public enum ForceMode { Impulse }

    /// <summary>A collider's shape is its box in its own space; in the world it is the axis-aligned box
    /// around that box's corners placed by the transform (scale, rotation, position).</summary>
    public class Collider : Component
    {
        bool enabledValue = true;
        bool isTriggerValue;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

        public bool isTrigger { get { return isTriggerValue; } set { isTriggerValue = value; } }

        /// <summary>The nearest Rigidbody on this object or a parent.</summary>
        public Rigidbody attachedRigidbody { get { return go == null ? null : go.GetComponentInParent<Rigidbody>(); } }

        public Bounds bounds { get { return Physics.WorldBox(this); } }

        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }

        /// <summary>Takes part in physics: not destroyed, enabled, on an active object.</summary>
        internal bool Live { get { return !destroyed && enabledValue && go != null && go.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        Vector3 centerValue = Vector3.zero;
        Vector3 sizeValue = Vector3.one;

        public Vector3 center { get { return centerValue; } set { centerValue = value; } }

        public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }

        internal override Bounds LocalBox() { return new Bounds(centerValue, sizeValue); }
    }

    public class SphereCollider : Collider
    {
        float radiusValue = 0.5f;

        public float radius { get { return radiusValue; } set { radiusValue = value; } }

        /// <summary>
        /// Every query tests this box, not a sphere, so a ray or overlap near the box's corners
        /// hits where Unity, which tests the real sphere, would miss; a rotated sphere's world box
        /// also grows here, while Unity's sphere bounds do not change with rotation.
        /// </summary>
        internal override Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one * (2f * radiusValue)); }
    }

    /// <summary>The capsule lies along its local Y axis.</summary>
    public class CapsuleCollider : Collider
    {
        Vector3 centerValue = Vector3.zero;
        float radiusValue = 0.5f;
        float heightValue = 2f;

        public Vector3 center { get { return centerValue; } set { centerValue = value; } }

        public float radius { get { return radiusValue; } set { radiusValue = value; } }

        public float height { get { return heightValue; } set { heightValue = value; } }

        internal override Bounds LocalBox()
        {
            float d = 2f * radiusValue, h = Math.Max(heightValue, d);
            return new Bounds(centerValue, new Vector3(d, h, d));
        }
    }

    /// <summary>2D colliders keep their settings only; there is no 2D physics step.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class CircleCollider2D : Collider2D { }

    /// <summary>A body without forces: nothing moves it, so a force changes nothing.</summary>
    public class Rigidbody : Component
    {
        bool isKinematicValue;

        public bool isKinematic { get { return isKinematicValue; } set { isKinematicValue = value; } }

        /// <summary>
        /// Starts false here, while a new Rigidbody in Unity has useGravity set to true.
        /// </summary>
        public bool useGravity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode) { }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    /// <summary>What a side of a solid contact is told about the other side.</summary>
    public class Collision
    {
        readonly Collider other;

        /// <summary>
        /// Only the other collider is kept; Unity's Collision also gives contact points, impulse
        /// and relative velocity, which have no counterpart here.
        /// </summary>
        internal Collision(Collider other) { this.other = other; }

        public Collider collider { get { return other; } }

        /// <summary>The object hit: the other side's rigidbody object, or its collider's.</summary>
        public GameObject gameObject
        {
            get
            {
                if (ReferenceEquals(other, null)) return null;
                Rigidbody body = other.attachedRigidbody;
                return body != null ? body.gameObject : other.gameObject;
            }
        }

        public Transform transform { get { GameObject g = gameObject; return ReferenceEquals(g, null) ? null : g.transform; } }
    }

    /// <summary>
    /// Carries no normal and no rigidbody, both of which Unity's RaycastHit also gives.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Vector3 point { get; set; }

        public float distance { get; set; }

        public Collider collider { get { return hitCollider; } }

        public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
    }

    /// <summary>A set of layers as bits. The layer names are Unity's built-in ones and the game's own.</summary>
    public struct LayerMask
    {
        static readonly string[] names = BuildNames();

        int mask;

        public static implicit operator int(LayerMask m) { return m.mask; }

        public static implicit operator LayerMask(int bits) { return new LayerMask { mask = bits }; }

        static string[] BuildNames()
        {
            string[] n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            string[] game = { "Floor", "Obstacle", "Player", "Shield", "AutoShoot", "ChangeColor" };
            for (int i = 0; i < game.Length; i++) n[8 + i] = game[i];
            return n;
        }

        /// <summary>The layer's index, or -1 for a name no layer has.</summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// Read-only here, while Unity lets Physics.gravity be set.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>The layer collision matrix: pairs of layers whose colliders never meet.</summary>
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            (int, int) pair = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
            if (ignore) ignoredLayers.Add(pair); else ignoredLayers.Remove(pair);
        }

        static bool Ignored(Collider a, Collider b)
        {
            int x = a.gameObject.layer, y = b.gameObject.layer;
            return ignoredLayers.Contains(x < y ? (x, y) : (y, x));
        }

        sealed class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        internal static Bounds WorldBox(Collider c)
        {
            Vector3 min = Vector3.zero, max = Vector3.zero;
            bool first = true;
            foreach (Vector3 corner in Geometry.Corners(c.LocalBox()))
            {
                Vector3 p = c.transform.TransformPoint(corner);
                min = first ? p : Geometry.Min(min, p);
                max = first ? p : Geometry.Max(max, p);
                first = false;
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        static List<Collider> LiveColliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Player.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider col && col.Live) found.Add(col);
            }
            return found;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 an = a.min, ax = a.max, bn = b.min, bx = b.max;
            return an.x <= bx.x && bn.x <= ax.x && an.y <= bx.y && bn.y <= ax.y && an.z <= bx.z && bn.z <= ax.z;
        }

        /// <summary>The fixed step's check: every overlapping pair where one side has a Rigidbody gets
        /// OnTrigger* (either side a trigger) or OnCollision* (two solid colliders, one body not kinematic).</summary>
        internal static void Step()
        {
            List<Collider> live = LiveColliders();
            Bounds[] boxes = live.Select(WorldBox).ToArray();
            Rigidbody[] bodies = live.Select(c => c.attachedRigidbody).ToArray();
            Dictionary<(int, int), Contact> now = new Dictionary<(int, int), Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (ra == null && rb == null) continue;
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    if (Ignored(a, b)) continue;
                    if (!Overlap(boxes[i], boxes[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    (int, int) key = Key(a, b);
                    now[key] = contacts.TryGetValue(key, out Contact old) && old.trigger == trigger
                        ? old : new Contact { a = a, b = b, trigger = trigger };
                }
            }
            Dictionary<(int, int), Contact> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(int, int), Contact> pair in before)
                if (!now.TryGetValue(pair.Key, out Contact c) || c != pair.Value)
                    Tell(pair.Value, "Exit");
            foreach (KeyValuePair<(int, int), Contact> pair in now)
                Tell(pair.Value, before.TryGetValue(pair.Key, out Contact c) && c == pair.Value ? "Stay" : "Enter");
        }

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        static void Tell(Contact c, string phase)
        {
            if (c.trigger)
            {
                Notify(c.a, "OnTrigger" + phase, c.b);
                Notify(c.b, "OnTrigger" + phase, c.a);
            }
            else
            {
                Notify(c.a, "OnCollision" + phase, new Collision(c.b));
                Notify(c.b, "OnCollision" + phase, new Collision(c.a));
            }
        }

        /// <summary>To the scripts on the collider's object and, if the collider is a child's, on its rigidbody's object;
        /// disabled scripts too, as Unity sends trigger and collision messages to them.</summary>
        static void Notify(Collider self, string message, object arg)
        {
            if (self.destroyed || self.gameObject == null) return;
            GameObject own = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            Send(own, message, arg);
            if (body != null && !ReferenceEquals(body.gameObject, own)) Send(body.gameObject, message, arg);
        }

        static void Send(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                    Messages.Send(mb, message, arg);
        }

        static bool InMask(Collider c, int layerMask) { return (layerMask & (1 << (c.gameObject.layer & 31))) != 0; }

        /// <summary>Where the ray enters the box (not from inside), within maxDistance.</summary>
        static bool Hit(Ray ray, Bounds box, float maxDistance, out float distance)
        {
            distance = 0f;
            float[] o = Axes(ray.origin), d = Axes(ray.direction), mn = Axes(box.min), mx = Axes(box.max);
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = mn[i], hi = mx[i];
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (axis < 0 || tNear < 0f || tNear > maxDistance) return false;
            distance = tNear;
            return true;
        }

        static float[] Axes(Vector3 v) { return new[] { v.x, v.y, v.z }; }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                if (!Hit(ray, WorldBox(c), maxDistance, out float distance)) continue;
                hits.Add(new RaycastHit { hitCollider = c, distance = distance, point = ray.origin + ray.direction * distance });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, maxDistance, layerMask).Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        /// <summary>Every collider the ray enters, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // Unity gives RaycastAll's hits in no set order, so callers that count on the
            // nearest-first sort done here may behave differently in Unity.
            return Cast(ray, maxDistance, layerMask).ToArray();
        }

        /// <summary>The colliders whose world box comes within radius of the position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Bounds box = WorldBox(c);
                Vector3 closest = Geometry.Max(box.min, Geometry.Min(box.max, position));
                if ((closest - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
