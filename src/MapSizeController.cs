/*
 * Toggles a map between normal and doubled scale and keeps every client in step through a SmartFox
 * public message, "changeMapSize", whose int "bs" carries the state. Local clicks and the input
 * manager's east button toggle the state and send it. Observers only apply received values. The
 * button sprite depends on both the maximized and the selected state, and each change is raised
 * through OnMaximized.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit.UI;

public class MapSizeController : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// Defaults to an empty handler, so UpdateMapSize can raise it with no subscribers.
    /// </summary>
    public static event System.Action<bool> OnMaximized = ((maximized) => { });

    [SerializeField] Transform mapTransform;
        [SerializeField] Image buttonImage;

    [SerializeField] Sprite imageOn;
    [SerializeField] Sprite imageOff;
    [SerializeField] Sprite imageOnSelected;
    [SerializeField] Sprite imageOffSelected;

    bool isMaximized=false;
    bool isSelected = false;
    
    // Start is called before the first frame update
    void Start()
    {
        SmartfoxManager.onChangeMapSize += OnRemoteMapMaximize;

        // Observers get no click or east-button toggle and follow remote messages only. OnDestroy
        // applies the same check when unsubscribing.
        if (!DroneSettings.isObserver)
        {
            GetComponent<Button>().onClick.AddListener(OnMapMaximize);
            RalveLixInputManager.EastButton += OnMapMaximize;
        }
    }

    private void OnDestroy()
    {
        // Removes the static subscriptions, so the events do not call into a destroyed component.
        SmartfoxManager.onChangeMapSize -= OnRemoteMapMaximize;

        if (!DroneSettings.isObserver)
        {
            RalveLixInputManager.EastButton -= OnMapMaximize;
        }
    }

    public void OnRemoteMapMaximize(Sfs2X.Entities.Data.ISFSObject sfso)
    {
        // Assigns the received value instead of toggling, so the same message applied twice leaves
        // the same size.
        isMaximized = sfso.GetInt("bs") == 1 ? true : false;

        UpdateMapSize();
    }

    void UpdateMapSize()
    {
        if (isMaximized)
        {
            // Doubles the map to 0.586 per axis. The button shrinks from 3 to 1.5 in the same
            // step, the reverse of the map.
            mapTransform.localScale = new Vector3(0.293f, 0.293f, 0.293f) * 2;
            buttonImage.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
        else
        {
            mapTransform.localScale = new Vector3(0.293f, 0.293f, 0.293f);
            buttonImage.transform.localScale = new Vector3(3f, 3f, 3f);
        }

        if (isSelected)
        {
            UpdateSelecedImage();
        }
        else
        {
            UpdateNormalImage();
        }
        OnMaximized(isMaximized);
    }

    public void OnMapMaximize()
    {       
        isMaximized = !isMaximized;

        UpdateMapSize();

        // Sends the new absolute state rather than a toggle, so receivers match this client
        // whatever they showed before.
        var sfso = new Sfs2X.Entities.Data.SFSObject();
        sfso.PutInt("bs", isMaximized ? 1 : 0);

        SmartfoxManager.instance.sfs.Send(new Sfs2X.Requests.PublicMessageRequest("changeMapSize", sfso));
    }

    void UpdateNormalImage()
    {
        if (isMaximized)
        {
            buttonImage.sprite = imageOff;
        }
        else
        {
            buttonImage.sprite = imageOn;
        }
    }

    void UpdateSelecedImage()
    {
        if (isMaximized)
        {
            buttonImage.sprite = imageOffSelected;
        }
        else
        {
            buttonImage.sprite = imageOnSelected;
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;
        UpdateNormalImage();
    }

    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;
        UpdateSelecedImage();
    }
}
