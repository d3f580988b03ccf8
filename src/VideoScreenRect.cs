/*
 * Fits the video panel to the stream's aspect value and tracks whether the pointer is held on the
 * screen. Awake registers itself as the static Instance, adds pointer down/up triggers and, for
 * non-360 video with a player present, scales the panel and subscribes to size changes. Each later
 * size change refits from the scale saved in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class VideoScreenRect : MonoBehaviour
{
    public static VideoScreenRect Instance;

    public bool isVideoScreenHit = false;
    public RectTransform panel;
    public RectTransform videoScreen;
    public RectTransform debugposition;
    /// <summary>
    /// Panel scale saved in Awake before any fitting, so each refit starts from it and repeated
    /// changes do not compound.
    /// </summary>
    private Vector3 localScale;
    /// <summary>
    /// Aspect value from the player; above 0.57 the panel keeps its height, otherwise its width.
    /// </summary>
    public float fRatio = 0.57f;

    private void Awake()
    {
        Instance = this;
        // Add trigger to video screen
        EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
        trigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerDown, OnScreenPointerDown));
        trigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerUp, OnScreenPointerUp));

        // Aspect ratio
        if (CockpitLoader.webRTCPlayer != null && DroneSettings.videoMode != VideoMode.V360)
        {
            fRatio = CockpitLoader.webRTCPlayer.fRatio;
            localScale = panel.localScale;

            CockpitLoader.webRTCPlayer.OnScreenSizeChange += OnScreenSizeChange;

            if (fRatio > 0.57f) // needs to fit in the video screen height
            {
                // With a scale of (1, 0.57, 1) and fRatio 0.75, x becomes 0.57 / 0.75 = 0.76.
                panel.localScale = new Vector3(panel.localScale.y / fRatio, panel.localScale.y, panel.localScale.z);
            }
            else // short video, needs to fit in the video screen width
            {
                // With a scale of (1, 0.57, 1) and fRatio 0.5, y becomes 1 × 0.5 = 0.5.
                panel.localScale = new Vector3(panel.localScale.x, panel.localScale.x * fRatio, panel.localScale.z);
            }
        }
    }

    private void OnDestroy()
    {
        if (CockpitLoader.webRTCPlayer != null)
            CockpitLoader.webRTCPlayer.OnScreenSizeChange -= OnScreenSizeChange;
    }

    void OnScreenSizeChange()
    {
        if (DroneSettings.videoMode != VideoMode.V360)
        {
            float temp_ratio = CockpitLoader.webRTCPlayer.fRatio;

            if (temp_ratio > 0.57f) // needs to fit in the video screen height
            {
                // Uses the scale saved in Awake rather than the current one.
                panel.localScale = new Vector3(localScale.y / temp_ratio, localScale.y, localScale.z);
            }
            else // short video, needs to fit in the video screen width
            {
                panel.localScale = new Vector3(localScale.x, localScale.x * temp_ratio, localScale.z);
            }
        }
    }

    public void OnScreenPointerDown()
    {
        // Stays true until the pointer-up trigger fires.
        isVideoScreenHit = true;
    }

    public void OnScreenPointerUp()
    {
        isVideoScreenHit = false;
    }

    public void SetDebug(Vector2 pos)
    {
        debugposition.anchoredPosition = pos;
    }
}
