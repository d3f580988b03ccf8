/*
 * Lets a UI element be dragged across curved canvases, moving it into whichever CurvedUISettings
 * canvas the pointer ray hits. OnBeginDrag records the offset between the element's local position
 * and the pointer's canvas-space hit point. OnDrag then casts a physics ray each event, reparents
 * the element when the hit canvas differs from its current one, and places it at the new hit point
 * plus that offset so it keeps its grip under the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CurvedUI
{
    public class CUI_DragBetweenCanvases : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        Vector2 dragPoint;

        public void OnBeginDrag(PointerEventData data)
        {
            Debug.Log("OnBeginDrag");
            Vector2 pos = Vector2.zero;

            RaycastPosition(out pos);
            // Example: an element at (100, 50) and a pointer hit at (80, 40) give dragPoint (20,
            // 10), which is kept for the whole drag.
            dragPoint = new Vector2(transform.AsRectTransform().localPosition.x, transform.AsRectTransform().localPosition.y) - pos;
        }

        public void OnDrag(PointerEventData data)
        {
            CurvedUISettings myCanv = GetComponentInParent<CurvedUISettings>();

            // The screen-center ray is the default for any control method other than mouse.
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
            if (CurvedUIInputModule.ControlMethod == CurvedUIInputModule.CUIControlMethod.MOUSE)
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            else if (CurvedUIInputModule.ControlMethod == CurvedUIInputModule.CUIControlMethod.GAZE)
                ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));

            RaycastHit hit;


            if (Physics.Raycast(ray, out hit))
            {
                CurvedUISettings otherCanv = hit.collider.GetComponentInParent<CurvedUISettings>();
                Vector2 pos = Vector2.zero;

                if (otherCanv != null)
                {
                    if (otherCanv != myCanv)
                    {
                        transform.SetParent(otherCanv.transform);
                        transform.ResetTransform();

                        // Each child vertex effect looks up its settings again, so its curving
                        // follows the new parent canvas.
                        foreach (CurvedUIVertexEffect effect in GetComponentsInChildren<CurvedUIVertexEffect>())
                            effect.FindParentSettings(true);
                    }

                    otherCanv.RaycastToCanvasSpace(ray, out pos);
                    transform.AsRectTransform().localPosition = pos + dragPoint;
                }
            }
        }

        public void OnEndDrag(PointerEventData data)
        {
            Debug.Log("OnEndDrag");
        }

        void RaycastPosition(out Vector2 newPos)
        {
            // Any other control method yields zero, so dragPoint becomes the element's own local
            // position.
            if (CurvedUIInputModule.ControlMethod == CurvedUIInputModule.CUIControlMethod.MOUSE)
                GetComponentInParent<CurvedUISettings>().RaycastToCanvasSpace(Camera.main.ScreenPointToRay(Input.mousePosition), out newPos);
            else if (CurvedUIInputModule.ControlMethod == CurvedUIInputModule.CUIControlMethod.GAZE)
                GetComponentInParent<CurvedUISettings>().RaycastToCanvasSpace(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f)), out newPos);
            else
                newPos = Vector2.zero;
        }
    }
}
