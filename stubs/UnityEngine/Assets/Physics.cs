// Stand-in for UnityEngine physics (Physics.Raycast, RaycastHit, Collider, BoxCollider): rays hit the box colliders of active objects
// on the masked layers, the nearest first; there is no simulation.
namespace UnityEngine
{
    public class Collider : Component { }

    // A unit cube around its object's position, sized by the object's scale.
    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, -1);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // The ray in each box's local space (an affine map keeps the ray parameter), clipped against the box's three slabs.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 o = box.transform.InverseTransformPoint(origin);
                Vector3 d = box.transform.InverseTransformPoint(origin + direction) - o;
                float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
                float near = 0, far = best;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Mathf.Abs(ds[i]) < 1e-6f)
                    {
                        far = Mathf.Abs(os[i]) > 0.5f ? -1 : far;
                        continue;
                    }
                    float a = (-0.5f - os[i]) / ds[i], b = (0.5f - os[i]) / ds[i];
                    near = System.Math.Max(near, System.Math.Min(a, b));
                    far = System.Math.Min(far, System.Math.Max(a, b));
                }
                if (near <= far)
                {
                    best = near;
                    hitInfo = new RaycastHit { point = origin + direction * near, collider = box };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
