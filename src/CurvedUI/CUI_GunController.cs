/*
 * Each frame, casts a ray along this object's forward axis, passes it to CurvedUIInputModule as
 * the controller ray when a canvas is set, and scales a laser beam: its Z length becomes the hit
 * distance or 10000, and its thickness is 0.75 while the left mouse button is held, else 0.2.
 */
using UnityEngine;
using UnityEngine.UI;
namespace CurvedUI
{
    public class CUI_GunController : MonoBehaviour
    {
        [SerializeField] private CurvedUISettings ControlledCanvas;
        [SerializeField] private Transform LaserBeamTransform;
        void Update()
        {
            var ray = new Ray(transform.position, transform.forward);

            if (ControlledCanvas)
                CurvedUIInputModule.CustomControllerRay = ray;


            float maxDistance = 10000;

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, maxDistance))
            {
                var hits = 0;
                if (hit.transform.GetComponent<CurvedUIRaycaster>() != null)
                    hits = hit.transform.GetComponent<CurvedUIRaycaster>().GetObjectsUnderPointer().FindAll(x => { return x.GetComponent<Graphic>() != null && x.GetComponent<Graphic>().depth != -1; }).Count;

                maxDistance = hits == 0 ? 10000 : Vector3.Distance(hit.point, transform.position);
            }

            LaserBeamTransform.localScale = LaserBeamTransform.localScale.ModifyZ(maxDistance);

            if (Input.GetMouseButton(0))
            {
                LaserBeamTransform.localScale = LaserBeamTransform.localScale.ModifyX(0.75f).ModifyY(0.75f);
            }
            else
            {
                LaserBeamTransform.localScale = LaserBeamTransform.localScale.ModifyX(0.2f).ModifyY(0.2f);
            }
        }
    }
}
