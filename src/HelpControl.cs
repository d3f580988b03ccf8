/*
 * Shows and hides a help panel and keeps its open state in sync with the network session. In
 * standard mode the help buttons are hidden at load. Start picks the help image for the current
 * game mode, then subscribes to remote help updates. Local changes (close, open button, H key) set
 * the panel and then send the new state. Incoming remote states only set the panel. Start
 * subscribes and OnDestroy unsubscribes, so a destroyed instance stops receiving updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpControl : MonoBehaviour
{
    public Button helpButton;
    public Button helpButton2;

    [SerializeField] GameObject helpPanel;
    [SerializeField] Image helpImage;
    [SerializeField] Sprite freeFlightSprite;
    [SerializeField] Sprite tourismSprite;
    [SerializeField] Sprite gimbalTourSprite;

    /// <summary>
    /// Awake runs before Start, so the buttons are hidden before the panel logic starts. Null
    /// checks allow scenes that assign only one of the buttons.
    /// </summary>
    private void Awake()
    {
        if (ConfigLoader.standardMode)
        {
            if (helpButton != null)
            {
                helpButton.gameObject.SetActive(false);
            }
            if (helpButton2 != null)
            {
                helpButton2.gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        // Free-flight mode and robot mode share the free-flight image; any other mode keeps the sprite set
        // in the scene.
        if (GameStateManager.gameMode == GameStateManager.FreeFlightMode || GameStateManager.IsRobotMode)
        {
            helpImage.sprite = freeFlightSprite;
        }
        else if (GameStateManager.gameMode == GameStateManager.TourismMode)
        {
            if (DroneSettings.isGimbal)
            {
                helpImage.sprite = gimbalTourSprite;
            }
            else
            {
                helpImage.sprite = tourismSprite;
            }
        }
        else if (GameStateManager.IsDiscoveryMode)
        {
            // Discovery mode uses the gimbal sprite whether or not the drone has a gimbal.
            helpImage.sprite = gimbalTourSprite;

        }
        SmartfoxManager.onHelpUpdate += RemoteHelpUpdate;
    }
    private void OnDestroy()
    {
        SmartfoxManager.onHelpUpdate -= RemoteHelpUpdate;
    }
    /// <summary>
    /// Only the value 1 shows the panel; 0 or any other value hides it. This path does not call
    /// SendHelpState, so a received state is not sent back out.
    /// </summary>
    public void RemoteHelpUpdate(int active)
    {
        helpPanel.SetActive(active == 1);
    }
    public void OnClose()
    {
        helpPanel.SetActive(false);
        SendHelpState();
    }
    /// <summary>
    /// Despite its name, this toggles the panel, so a second press closes it.
    /// </summary>
    public void OnOpen()
    {
        helpPanel.SetActive(!helpPanel.activeSelf);
        SendHelpState();
    }

    /// <summary>
    /// Sends 1 when the panel is showing and 0 when it is hidden, matching what RemoteHelpUpdate
    /// expects on the other end.
    /// </summary>
    void SendHelpState()
    {
        SmartfoxManager.instance.SendHelpState(helpPanel.activeSelf ? 1 : 0);
    }


    /// <summary>
    /// The H key behaves like OnOpen: it toggles the panel and sends the new state.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            helpPanel.SetActive(!helpPanel.activeSelf);
            SendHelpState();
        }
    }
}
