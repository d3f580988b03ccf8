/*
 * Implements EventSystem pointer enter and exit callbacks so this UI element receives hover
 * notifications.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIHapticEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public void OnPointerEnter(PointerEventData eventData) {

    }

    public void OnPointerExit(PointerEventData eventData) {

    }
}
