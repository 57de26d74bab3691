// Stand-in for Unity's UnityEngine camera and physics queries: Camera (perspective maths), Ray, RaycastHit, Physics, LayerMask, Collider, BoxCollider.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own (Tags and Layers settings).
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Ground", "InputAggregator", "IgnoreRayCastCustom",
        };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public class Camera : Behaviour
    {
        static Camera cachedMain;

        /// <summary>
        /// Fixed at 60 degrees and 0.3 with no setters, while Unity's camera lets both be set.
        /// </summary>
        public float fieldOfView { get; } = 60f;
        public float nearClipPlane { get; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// Always the screen size, even with a targetTexture set; in Unity the pixel size follows
        /// the render texture then.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main
        {
            get
            {
                if (IsMain(cachedMain))
                    return cachedMain;
                cachedMain = null;
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (IsMain(camera))
                        return cachedMain = camera;
                }
                return null;
            }
        }

        static bool IsMain(Camera camera) =>
            camera != null && camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera");

        internal static void ResetMain() => cachedMain = null;

        // Nothing is drawn here.
        public void Render() { }

        float TanHalfFov => MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // x, y in pixels from the bottom-left corner; z is the depth in world units in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = local.z;
            float ndcX = local.x / (depth * TanHalfFov * Aspect);
            float ndcY = local.y / (depth * TanHalfFov);
            return new Vector3((ndcX + 1f) * 0.5f * pixelWidth, (ndcY + 1f) * 0.5f * pixelHeight, depth);
        }

        // A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float ndcX = 2f * position.x / pixelWidth - 1f;
            float ndcY = 2f * position.y / pixelHeight - 1f;
            var local = new Vector3(ndcX * TanHalfFov * Aspect, ndcY * TanHalfFov, 1f);
            Quaternion rotation = transform.rotation;
            return new Ray(transform.position + rotation * (local * nearClipPlane), rotation * local);
        }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance, DefaultRaycastLayers);

        /// <summary>
        /// Only BoxColliders are tested, so a collider of any other type is never hit, unlike
        /// Unity, which tests every collider type.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var collider in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!collider.enabled || (collider.isTrigger && !queriesHitTriggers))
                    continue;
                if (((1 << collider.gameObject.layer) & layerMask) == 0)
                    continue;
                if (collider.Intersect(ray, maxDistance, out RaycastHit hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        internal static void ResetSettings() => queriesHitTriggers = true;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Tests this collider alone, ignoring layers.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return enabled && gameObject.activeInHierarchy && Intersect(ray, maxDistance, out hitInfo);
        }

        internal virtual bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// The box is always centred on its transform: Unity's BoxCollider also has a center
        /// offset, which this stub lacks.
        /// </summary>
        public Vector3 size { get; set; } = Vector3.one;

        // Ray against the box in the collider's local space (slab test); a ray that starts inside does not hit, as in Unity.
        internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (!ToLocal(transform, ray.origin, ray.direction, out Vector3 o, out Vector3 d))
                return false;
            Vector3 max = size * 0.5f, min = -max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            var normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float oi = Get(o, axis), di = Get(d, axis), lo = Get(min, axis), hi = Get(max, axis);
                if (MathF.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float near = MathF.Min(t1, t2), far = MathF.Max(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    normal = Vector3.zero;
                    Set(ref normal, axis, di > 0f ? -1f : 1f);
                }
                tMax = MathF.Min(tMax, far);
                if (tMin > tMax)
                    return false;
            }
            if (tMin < 0f || tMin > maxDistance)
                return false;
            hit.point = ray.origin + ray.direction * tMin;
            hit.distance = tMin;
            hit.normal = NormalToWorld(transform, normal);
            hit.collider = this;
            return true;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static void Set(ref Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
        }

        // World point and direction into t's local space, through every parent (position, rotation, scale).
        static bool ToLocal(Transform t, Vector3 point, Vector3 direction, out Vector3 localPoint, out Vector3 localDirection)
        {
            localPoint = point;
            localDirection = direction;
            if (t.parent != null && !ToLocal(t.parent, point, direction, out localPoint, out localDirection))
                return false;
            Vector3 s = t.localScale;
            if (s.x == 0f || s.y == 0f || s.z == 0f)
                return false;
            Quaternion inverse = Quaternion.Inverse(t.localRotation);
            Vector3 p = inverse * (localPoint - t.localPosition);
            Vector3 dir = inverse * localDirection;
            localPoint = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            localDirection = new Vector3(dir.x / s.x, dir.y / s.y, dir.z / s.z);
            return true;
        }

        static Vector3 NormalToWorld(Transform t, Vector3 normal)
        {
            for (; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                normal = t.localRotation * new Vector3(normal.x / s.x, normal.y / s.y, normal.z / s.z);
            }
            return normal.normalized;
        }
    }
}
