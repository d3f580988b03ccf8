/*
 * Each frame, moves this object to the curved-canvas point that mySettings computes from its
 * parent's canvas-space position, and turns it along the curved normal, keeping the parent's up
 * direction.
 */
using UnityEngine;
namespace CurvedUI
{
    public class CUI_OrientOnCurvedSpace : MonoBehaviour
    {
        public CurvedUISettings mySettings;

        void Awake()
        {
            mySettings = GetComponentInParent<CurvedUISettings>();
        }

        void Update()
        {
            var pos = mySettings.transform.worldToLocalMatrix.MultiplyPoint3x4(transform.parent.position);
            transform.position = mySettings.CanvasToCurvedCanvas(pos);
            transform.rotation = Quaternion.LookRotation(mySettings.CanvasToCurvedCanvasNormal(transform.parent.localPosition), transform.parent.up);
        }
    }
}
