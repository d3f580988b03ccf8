/*
 * Shows a button with which the main pilot, after takeoff, toggles DroneSettings.canControl and
 * sends the new value through SmartfoxManager. Control changes arriving from SmartfoxManager also
 * update the on state. The image's sprite reflects both the on state and whether the button is
 * currently selected.
 */
using UnityEngine;
using Unity.XR.CoreUtils;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PilotControlUserChange : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    private Sprite imageOn;
    [SerializeField]
    private Sprite imageOff;
    [SerializeField]
    private Sprite imageOnSelected;
    [SerializeField]
    private Sprite imageOffSelected;

    public bool isOn = true;
    private bool isSelected = false;
    private Image sourceImage;


    private void Start()
    {
        sourceImage = GetComponent<Image>();
        // The button starts disabled and is enabled here only if takeoff already happened;
        // otherwise OnTakeOff enables it later.
        GetComponent<Button>().interactable = false;
        if (DroneSettings.isMainPilot && SmartfoxManager.instance.isTakeOff)
        {
            GetComponent<Button>().interactable = true;
        }
        // Both subscriptions are removed in OnDestroy; onTakeOff belongs to the manager instance,
        // while onControlChanged is static.
        SmartfoxManager.instance.onTakeOff += OnTakeOff;
        SmartfoxManager.onControlChanged += OnControlChanged;
    }

    void OnDestroy()
    {
        SmartfoxManager.instance.onTakeOff -= OnTakeOff;
        SmartfoxManager.onControlChanged -= OnControlChanged;
    }


    private void OnTakeOff()
    {
        if (DroneSettings.isMainPilot)
        {
            GetComponent<Button>().interactable = true;
        }
    }

    public void OnClicked()
    {
        if (DroneSettings.isMainPilot && SmartfoxManager.instance.isTakeOff)
        {
            SoundManager.instance.PlayButtonClick();
            // canControl and isOn are flipped together here, but OnControlChanged can later set
            // isOn from the incoming value alone.
            DroneSettings.canControl = !DroneSettings.canControl;
            isOn = !isOn;
            SmartfoxManager.instance.ChangeUserControl(DroneSettings.canControl);
            UpdateImages();
        }
    }

    private void OnControlChanged(int userControl)
    {
        // A value of -1 hides the image; 0 shows it as on; any other value shows it as off, and -1
        // also leaves isOn false.
        if (userControl == -1)
        {
            sourceImage.enabled = false;
        }
        else
        {
            sourceImage.enabled = true;
        }
        if (userControl == 0)
        {
            isOn = true;
        }
        else
        {
            isOn = false;
        }
        UpdateImages();
    }


    private void UpdateImages()
    {
        // Picks one of four sprites, e.g. selected and off gives imageOffSelected.
        if (isSelected)
        {
            if (isOn)
            {
                sourceImage.sprite = imageOnSelected;
            }
            else
            {
                sourceImage.sprite = imageOffSelected;
            }
        }
        else
        {
            if (isOn)
            {
                sourceImage.sprite = imageOn;
            }
            else
            {
                sourceImage.sprite = imageOff;
            }
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;
        UpdateImages();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;
        UpdateImages();
    }

}
