// Stand-in for the on-screen joystick (namespace cowsins): a press or drag sets its deflection from the pointer's place in its
// rect, at most 1 at the rim; release centres it.
using UnityEngine;
using UnityEngine.EventSystems;

namespace cowsins
{
    public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public Vector2 DirectionRaw { get; set; }

        public void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);

        public void OnDrag(PointerEventData eventData)
        {
            if (transform is RectTransform r && r.rect.width > 0)
            {
                Vector2 d = (Vector2)r.InverseTransformPoint(eventData.position) / (r.rect.width * 0.5f);
                DirectionRaw = d.magnitude > 1f ? d / d.magnitude : d;
            }
        }

        public void OnPointerUp(PointerEventData eventData) => DirectionRaw = Vector2.zero;
    }
}
