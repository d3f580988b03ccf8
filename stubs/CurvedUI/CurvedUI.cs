// Stand-in for the CurvedUI package (namespace CurvedUI): settings, input module, raycaster and helpers, treating the canvas as flat.
using System.Collections.Generic;
using UnityEngine;

namespace CurvedUI
{
    public class CurvedUISettings : MonoBehaviour
    {
        public float RingFill { get; set; } = 1;

        public bool RaycastToCanvasSpace(Ray ray, out Vector2 canvasPosition)
        {
            canvasPosition = Vector2.zero;
            var normal = transform.forward;
            float facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(facing) < 1e-6f)
            {
                return false;
            }
            float distance = Vector3.Dot(transform.position - ray.origin, normal) / facing;
            if (distance < 0)
            {
                return false;
            }
            var local = transform.InverseTransformPoint(ray.origin + ray.direction * distance);
            canvasPosition = new Vector2(local.x, local.y);
            return true;
        }

        /// <summary>
        /// Maps straight through the canvas transform, with no curving.
        /// </summary>
        public Vector3 CanvasToCurvedCanvas(Vector3 canvasPosition) => transform.TransformPoint(canvasPosition);

        /// <summary>
        /// Always the canvas forward here, whereas CurvedUI gives the normal of the curved surface
        /// at that point.
        /// </summary>
        public Vector3 CanvasToCurvedCanvasNormal(Vector3 canvasPosition) => transform.forward;
    }

    public class CurvedUIInputModule : MonoBehaviour
    {
        public enum CUIControlMethod
        {
            MOUSE,
            GAZE
        }

        public static CUIControlMethod ControlMethod { get; set; }
        public static Ray CustomControllerRay { get; set; }
        public static bool CustomControllerButtonState { get; set; }
    }

    public class CurvedUIRaycaster : MonoBehaviour
    {
        /// <summary>
        /// Always empty here, whereas CurvedUI returns the objects under the pointer.
        /// </summary>
        public List<GameObject> GetObjectsUnderPointer() => new List<GameObject>();
    }

    public class CurvedUIVertexEffect : MonoBehaviour
    {
        CurvedUISettings settings;

        public void FindParentSettings(bool forceNew = false)
        {
            if (forceNew || settings == null)
            {
                settings = GetComponentInParent<CurvedUISettings>();
            }
        }
    }

    public static class CurvedUIExtensionMethods
    {
        public static RectTransform AsRectTransform(this Transform transform) => transform as RectTransform;

        public static void ResetTransform(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static Vector3 ModifyX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);

        public static Vector3 ModifyY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);

        public static Vector3 ModifyZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);

        public static float Remap(this float value, float from1, float to1, float from2, float to2) =>
            (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
