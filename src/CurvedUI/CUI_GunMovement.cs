using UnityEngine;
namespace CurvedUI
{
    public class CUI_GunMovement : MonoBehaviour
    {
        [SerializeField] private CurvedUISettings mySettings;
        [SerializeField] private Transform pivot;
        [SerializeField] private float sensitivity = 0.1f;

        Vector3 lastMouse;
        void Start()
        {
            // Seeding the last position keeps the first frame's delta from being the whole cursor
            // position.
            lastMouse = Input.mousePosition;
        }

        void Update()
        {
            Vector3 delta = Input.mousePosition - lastMouse;
            lastMouse = Input.mousePosition;
            // Horizontal movement yaws and vertical movement pitches the other way. At sensitivity
            // 0.1, 10 pixels right gives 1 degree.
            pivot.localEulerAngles = pivot.localEulerAngles + new Vector3(-delta.y, delta.x, 0) * sensitivity;

            //set the ray byt the contollr's forward – let's not spend our time recalculating raycasts, we really don't need it
            CurvedUIInputModule.CustomControllerRay = new Ray(transform.position, transform.forward);

            CurvedUIInputModule.CustomControllerButtonState = Input.GetButton("Fire1");

        }
    }
}
