// A UI element the pointer drags around (the flight disk); reports drag start and end.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class VRDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static event Action<bool> onDragActive = active => { };

    public void OnBeginDrag(PointerEventData eventData)
    {
        onDragActive(true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.localPosition += (Vector3)eventData.delta;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ResetDrag();
        onDragActive(false);
    }

    public void ResetDrag()
    {
        transform.localPosition = Vector3.zero;
    }
}
