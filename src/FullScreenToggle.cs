using UnityEngine;

public class FullScreenToggle : MonoBehaviour
{
    [SerializeField]
    GameObject mainCanvas;
    [SerializeField]
    GameObject fullscreenCanvas;

    bool fullscreen = false;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        // P swaps the two canvases, so after each press exactly one of them is active.
        if (UnityEngine.InputSystem.Keyboard.current != null && UnityEngine.InputSystem.Keyboard.current.pKey.wasPressedThisFrame)
        {
            fullscreen = !fullscreen;
            mainCanvas.SetActive(!fullscreen);
            fullscreenCanvas.SetActive(fullscreen);
        }
    }
}
