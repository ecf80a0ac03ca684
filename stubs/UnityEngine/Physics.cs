// Stand-in for the Unity engine (UnityEngine): colliders, raycasts against axis-aligned boxes,
// and a CharacterController that lands on the boxes below it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rays, box-only colliders, layer-masked raycasts and a character controller that only lands
    /// on boxes below it.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            LayerMask mask;
            mask.value = value;
            return mask;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The box stays axis-aligned whatever the transform's rotation; Unity's BoxCollider turns
        /// with its object.
        /// </summary>
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            min = c - half;
            max = c + half;
        }
    }

    // Stands with its feet at the transform's position: radius around it, height above it.
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        // Translates; a downward move stops on the top of a solid box below.
        public void Move(Vector3 motion)
        {
            Vector3 from = transform.position;
            Vector3 to = from + motion;
            if (motion.y < 0)
            {
                foreach (BoxCollider box in Physics.Boxes(~0))
                {
                    Vector3 min;
                    Vector3 max;
                    box.WorldBox(out min, out max);
                    bool under = to.x + radius > min.x && to.x - radius < max.x && to.z + radius > min.z && to.z - radius < max.z;
                    if (!box.isTrigger && box.gameObject != gameObject && under && max.y <= from.y + 0.001f && max.y > to.y)
                    {
                        to.y = max.y;
                    }
                }
            }
            transform.position = to;
        }

        internal bool Overlaps(BoxCollider box)
        {
            Vector3 min;
            Vector3 max;
            box.WorldBox(out min, out max);
            Vector3 p = transform.position;
            return p.x + radius > min.x && p.x - radius < max.x && p.z + radius > min.z && p.z - radius < max.z
                && p.y + height > min.y && p.y < max.y;
        }
    }

    /// <summary>
    /// This Collision carries only the other object; Unity's also gives the collider, contacts and
    /// relative velocity.
    /// </summary>
    public class Collision
    {
        public GameObject gameObject;
    }

    public class ControllerColliderHit
    {
    }

    public static class Physics
    {
        // Unity's default: every layer but Ignore Raycast (2).
        private const int DefaultLayers = ~(1 << 2);

        /// <summary>
        /// Only BoxColliders are gathered, so raycasts here never hit a CharacterController or
        /// other collider as they can in Unity.
        /// </summary>
        internal static List<BoxCollider> Boxes(int layerMask)
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (GameObject go in Scene.LiveObjects())
            {
                foreach (Component c in go._components)
                {
                    BoxCollider box = c as BoxCollider;
                    if (box != null && box.enabled && (layerMask & (1 << go.layer)) != 0)
                    {
                        boxes.Add(box);
                    }
                }
            }
            return boxes;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray, out hitInfo, distance, DefaultLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in RaycastAll(ray.origin, ray.direction, distance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            Vector3 d = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider box in Boxes(layerMask))
            {
                float t;
                if (Intersect(box, origin, d, distance, out t))
                {
                    RaycastHit hit = new RaycastHit();
                    hit.collider = box;
                    hit.distance = t;
                    hit.point = origin + d * t;
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        // Slab test; a ray that starts inside the box does not hit it.
        private static bool Intersect(BoxCollider box, Vector3 o, Vector3 d, float distance, out float t)
        {
            Vector3 min;
            Vector3 max;
            box.WorldBox(out min, out max);
            float[] origin = { o.x, o.y, o.z };
            float[] dir = { d.x, d.y, d.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            float tmin = 0;
            float tmax = distance;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= origin[i] >= lo[i] && origin[i] <= hi[i];
                if (Mathf.Abs(dir[i]) < 1e-7f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i])
                    {
                        t = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / dir[i];
                float t2 = (hi[i] - origin[i]) / dir[i];
                float near = t1 < t2 ? t1 : t2;
                float far = t1 < t2 ? t2 : t1;
                if (near > tmin)
                {
                    tmin = near;
                }
                tmax = Mathf.Min(tmax, far);
            }
            t = tmin;
            return !inside && tmin <= tmax;
        }
    }
}
