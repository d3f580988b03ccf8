/*
 * On Awake, publishes itself through the static instance field so other code can reach it, and
 * stores three inspector-set values.
 */
using UnityEngine;
namespace CurvedUI
{
    public class CUI_CameraController : MonoBehaviour
    {
        public static CUI_CameraController instance;
        void Awake() { instance = this; }
        [SerializeField] private Transform CameraObject;
        [SerializeField] private float rotationMargin = 25f;
        [SerializeField] private bool runInEditorOnly = true;
    }
}
