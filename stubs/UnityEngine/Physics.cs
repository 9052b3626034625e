// Stand-in for the engine's physics: triggers only. Each fixed step, pairs of active, enabled
// colliders on different GameObjects, at least one a trigger, whose world bounds overlap get
// OnTriggerEnter(Collider other) when the overlap starts and OnTriggerExit when it ends. Raycasts
// hit nothing. LayerMask maps layer names to numbers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 half = size * 0.5f;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 w = t.LocalToWorld(corner);
                min = new Vector3(System.Math.Min(min.x, w.x), System.Math.Min(min.y, w.y), System.Math.Min(min.z, w.z));
                max = new Vector3(System.Math.Max(max.x, w.x), System.Math.Max(max.y, w.y), System.Math.Max(max.z, w.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float scale = System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
            float r = radius * scale;
            return new Bounds(transform.LocalToWorld(center), new Vector3(2f * r, 2f * r, 2f * r));
        }
    }

    /// <summary>
    /// All three fields read as zero or null here, unlike Unity, where a hit filled in by a cast
    /// carries its distance, surface normal and collider.
    /// </summary>
    public struct RaycastHit
    {
        public float distance
        {
            get { return 0f; }
        }

        public Vector3 normal
        {
            get { return Vector3.zero; }
        }

        public Collider collider
        {
            get { return null; }
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "GUI", 8 },
            { "Player", 9 },
        };
        static int s_nextLayer = 10;

        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        // Names the stand-in does not know get the next free layer from 10 on, the same every time.
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name that has no layer, where this stub makes up a new layer
            // number.
            lock (s_layers)
            {
                if (!s_layers.TryGetValue(layerName, out int layer))
                {
                    layer = s_nextLayer++;
                    s_layers[layerName] = layer;
                }
                return layer;
            }
        }
    }

    public static class Physics
    {
        static readonly Dictionary<(long, long), (Collider, Collider)> s_touching = new Dictionary<(long, long), (Collider, Collider)>();

        /// <summary>
        /// This always returns false and leaves the hit empty, unlike Unity, which casts the ray
        /// against the scene's colliders and returns true on a hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        internal static void UpdateTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in EngineHost.s_sceneObjects)
            {
                if (go._destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go._components)
                {
                    if (c is Collider collider && collider.enabled)
                    {
                        colliders.Add(collider);
                    }
                }
            }
            Bounds[] bounds = new Bounds[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bounds[i] = colliders[i].WorldBounds();
            }
            HashSet<(long, long)> now = new HashSet<(long, long)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Overlap is tested on world-aligned bounding boxes, and no Rigidbody is asked
                    // for. Unity tests the colliders' real shapes, and it sends trigger messages
                    // only when one of the two has a Rigidbody.
                    if (ReferenceEquals(a._gameObject, b._gameObject) || !(a.isTrigger || b.isTrigger) || !bounds[i].Intersects(bounds[j]))
                    {
                        continue;
                    }
                    (long, long) key = a._id < b._id ? (a._id, b._id) : (b._id, a._id);
                    now.Add(key);
                    if (!s_touching.ContainsKey(key))
                    {
                        s_touching[key] = (a, b);
                        entered.Add((a, b));
                    }
                }
            }
            List<(Collider, Collider)> exited = new List<(Collider, Collider)>();
            foreach (KeyValuePair<(long, long), (Collider, Collider)> pair in new List<KeyValuePair<(long, long), (Collider, Collider)>>(s_touching))
            {
                if (!now.Contains(pair.Key))
                {
                    s_touching.Remove(pair.Key);
                    exited.Add(pair.Value);
                }
            }
            foreach ((Collider a, Collider b) in entered)
            {
                Notify("OnTriggerEnter", a, b);
            }
            foreach ((Collider a, Collider b) in exited)
            {
                // A pair that ended because one side was destroyed or switched off gets no exit.
                if (Live(a) && Live(b))
                {
                    Notify("OnTriggerExit", a, b);
                }
            }
        }

        static bool Live(Collider c)
        {
            return !c._destroyed && c.enabled && c._gameObject.activeInHierarchy;
        }

        static void Notify(string message, Collider a, Collider b)
        {
            if (Live(a) && Live(b))
            {
                Messages.Send(a._gameObject, message, b, SendMessageOptions.DontRequireReceiver);
            }
            if (Live(a) && Live(b))
            {
                Messages.Send(b._gameObject, message, a, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void Reset()
        {
            s_touching.Clear();
        }
    }
}
