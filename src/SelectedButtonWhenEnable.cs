using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectedButtonWhenEnable : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(SelectTheButton());
    }

    IEnumerator SelectTheButton()
    {
        // Yield is required, because after the object is first activated,
        // we need to wait one frame before applying selection.
        yield return null;
        if (GameStateManager.IsGamePadActive)
        {
            // Clearing first makes the selection take effect even when this object was already
            // selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

}
