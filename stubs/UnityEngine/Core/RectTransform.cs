// Stand-in for UnityEngine.RectTransform and RectTransformUtility: a UI rectangle around its position's pivot (the centre by default),
// with centre anchors.
namespace UnityEngine
{
    public sealed partial class RectTransform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            // With no camera the point is mapped straight at z 0, while Unity projects it along z
            // onto the rect's plane, so rotated rects differ.
            if (cam == null)
            {
                localPoint = rect.InverseTransformPoint(screenPoint);
                return true;
            }
            Ray ray = cam.ScreenPointToRay(screenPoint);
            Vector3 normal = rect.forward;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f)
            {
                return false;
            }
            float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            localPoint = rect.InverseTransformPoint(ray.origin + ray.direction * t);
            return true;
        }
    }
}
