/*
 * Keeps the current pointer tool in a static state, which other code reads through the is...Active
 * checks without needing an instance. A mouse button slides the tool bar open or closed with
 * LeanTween. Each tool button sets the state and then refreshes every toggle, so exactly one shows
 * as on. Observers never get the selector, and the location and marker tools are hidden unless the
 * build is Pro and the video isn't 360.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseFuntionSelection : MonoBehaviour
{
    /// <summary>
    /// These values double as indexes into the buttons array, so their order must match the array
    /// filled in Start.
    /// </summary>
    private const int None = 0, Drawing = 1, Location = 2, AddMarker = 3, RemoveMarker = 4, VideoFocus = 5;
    public static bool isVideoFocusSettingEnable;
    [SerializeField] private Button MouseButton;
    [SerializeField] private RectTransform buttonBase;

    [SerializeField] private ToggleButtonImage noneButton;
    [SerializeField] private ToggleButtonImage drawingButton;
    [SerializeField] private ToggleButtonImage locationButton;
    [SerializeField] private ToggleButtonImage addmarkerButton;
    [SerializeField] private ToggleButtonImage removeMarkerButton;
    [SerializeField] private ToggleButtonImage videoFocusButton;

    /// <summary>
    /// Start resets this to None each time an active selector starts.
    /// </summary>
    private static int state = None;
    private ToggleButtonImage[] buttons;
    private bool isExpanded;
    private CanvasGroup canvasGroup;

    public static bool isDrawingActive()
    {
        return (state == Drawing);
    }

    public static bool isLocationActive()
    {
        return (state == Location);
    }

    public static bool isAddMakerActive()
    {
        return (state == AddMarker);
    }
    public static bool isRemoveMakerActive()
    {
        return (state == RemoveMarker);
    }
    public static bool isVideoFocusActive()
    {
        return (state == VideoFocus);
    }

    private void Start()
    {
        // Observers return before any buttons or listeners are set up, so the static state keeps
        // whatever value it held before.
        if (DroneSettings.userType == UserType.OBSERVER || DroneSettings.userType == UserType.PUBLIC_OBSERVER)
        {
            gameObject.SetActive(false);
            return;
        }

        canvasGroup = buttonBase.GetComponent<CanvasGroup>();
        // The bar starts collapsed, so its buttons can't be clicked until the mouse button expands
        // it.
        canvasGroup.interactable = false;
        state = None;
        buttons = new ToggleButtonImage[6];
        buttons[None] = noneButton;
        buttons[Drawing] = drawingButton;
        buttons[Location] = locationButton;
        buttons[AddMarker] = addmarkerButton;
        buttons[RemoveMarker] = removeMarkerButton;
        buttons[VideoFocus] = videoFocusButton;

        videoFocusButton.gameObject.SetActive(false);
        if(!ConfigLoader.IsPro || DroneSettings.videoMode == VideoMode.V360) {
            locationButton.gameObject.SetActive(false);
            addmarkerButton.gameObject.SetActive(false);
            removeMarkerButton.gameObject.SetActive(false);
        }

        MouseButton.onClick.AddListener(OnMouseButtonClick);
        noneButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            state = None;
            UpdateButtons();
        });
        drawingButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            state = Drawing;
            UpdateButtons();
        });
        locationButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            state = Location;
            UpdateButtons();
        });
        addmarkerButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            state = AddMarker;
            UpdateButtons();
        });
        removeMarkerButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            state = RemoveMarker;
            UpdateButtons();
        });
        videoFocusButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            state = VideoFocus;
            UpdateButtons();
        });
        UpdateButtons();

        // Zero width matches isExpanded starting false. The height of 45 is kept the same in both
        // tween targets.
        buttonBase.sizeDelta = new Vector2(0, 45);
    }

    void OnMouseButtonClick()
    {
        Debug.Log("mouse button clicked");
        isExpanded = !isExpanded;

        if (isExpanded)
        {
            // The tween starts from the current width, so a click in mid-animation begins from
            // wherever the bar is.
            LeanTween.value(buttonBase.gameObject, buttonBase.sizeDelta, new Vector2(250, 45), 0.5f).setOnUpdate((Vector2 val) =>
            {
                buttonBase.sizeDelta = val;
            });
            // Interactability changes at once rather than when the tween ends.
            canvasGroup.interactable = true;
        }
        else
        {
            LeanTween.value(buttonBase.gameObject, buttonBase.sizeDelta, new Vector2(0, 45), 0.5f).setOnUpdate((Vector2 val) =>
            {
                buttonBase.sizeDelta = val;
            });
            canvasGroup.interactable = false;
        }
    }

    void UpdateButtons()
    {
        // Index i equals the state constant. For example, state 2 turns on only locationButton;
        // hidden buttons still get their flag set.
        for (int i = 0; i < buttons.Length; i++)
            buttons[i].isOn = (state == i);
    }
}
