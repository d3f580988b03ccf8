// Stand-in for UnityEngine.Camera: Camera.main, clear flags, culling mask, and screen/viewport rays of a 60-degree perspective camera.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed in this stub, whereas Unity's Camera has settable fieldOfView and nearClipPlane
        /// properties, which default to these values.
        /// </summary>
        private const float FieldOfView = 60f;
        private const float NearClipPlane = 0.3f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(new Vector3(pos.x / Screen.width, pos.y / Screen.height, pos.z));

        public Ray ViewportPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2f * pos.x - 1f) * tan * aspect, (2f * pos.y - 1f) * tan, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * NearClipPlane, direction);
        }
    }
}
