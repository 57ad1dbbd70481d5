// Stand-in for Unity's Collider, BoxCollider, RaycastHit, Physics and LayerMask: rays against collider world boxes, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        // The box in the object's own space; a bare Collider is a point at the object's origin.
        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        // Axis-aligned world box around the collider.
        public Bounds bounds
        {
            get { return Mesh.WorldBounds(transform, LocalBounds()); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float enter;
            // Unity tests the collider's real shape, but here the ray meets the world axis-aligned
            // box around it, so a rotated BoxCollider is hit anywhere in that larger box.
            if (!Physics.IntersectBox(ray, bounds, out enter) || enter > distance)
            {
                return false;
            }
            hitInfo.m_collider = this;
            hitInfo.distance = enter;
            hitInfo.point = ray.GetPoint(enter);
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds()
        {
            return new Bounds(center, size);
        }
    }

    public struct RaycastHit
    {
        internal Collider m_collider;

        /// <summary>
        /// Unity's RaycastHit also carries a normal, the collider and more; only the point,
        /// distance, transform and gameObject exist here.
        /// </summary>
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return m_collider != null ? m_collider.transform : null; }
        }

        public GameObject gameObject
        {
            get { return m_collider != null ? m_collider.gameObject : null; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        // Every hit, nearest first (Unity leaves them unordered).
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    Collider col = c as Collider;
                    RaycastHit hit;
                    if (col != null && col.enabled && !col.m_destroyed && col.Raycast(ray, out hit, distance))
                    {
                        hits.Add(hit);
                    }
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Slab test: the distance along the ray where it enters the box. A ray that starts inside
        // does not hit it, as in Unity.
        internal static bool IntersectBox(Ray ray, Bounds box, out float enter)
        {
            enter = 0f;
            if (box.Contains(ray.origin))
            {
                return false;
            }
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            float[] origin = { o.x, o.y, o.z };
            float[] dir = { d.x, d.y, d.z };
            float[] min = { lo.x, lo.y, lo.z };
            float[] max = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i];
                float t2 = (max[i] - origin[i]) / dir[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            enter = tMin;
            return true;
        }
    }

    // A set of layers as bits. Layer names are Unity's built-in ones plus those the host names.
    public struct LayerMask
    {
        internal static readonly string[] s_names = NewNames();

        int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        static string[] NewNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        // -1 when no layer has that name, as Unity.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_names, layerName);
        }
    }
}
