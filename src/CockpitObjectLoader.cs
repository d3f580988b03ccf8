/*
 * Builds the cockpit UI in two stages. Awake instantiates panels that depend on the mode under
 * root (tourism, free flight, race, observer crew and an observer seat) and fetches the shared
 * JsonMenu network variable. Load runs once: it walks the "cockpit" config array and, by each
 * entry's key, fills the left and right panels with prefabs, turns on buttons already in the
 * scene, or adds pro marker panels. Dynamic left-panel buttons are built from the shared menu SFS
 * data. Clicking one writes its state back into that data and sends the whole menu through the
 * JsonMenu.
 */
using Sfs2X.Entities.Data;
using Network;
using UnityEngine;

public class CockpitObjectLoader : MonoBehaviour
{
     [SerializeField]
     private JsonUI.ButtonItem buttonPrefab;
    [SerializeField] private Transform leftParent;
    [SerializeField] private Transform rightParent;
    [SerializeField] private GameObject compassPrefab;
    [SerializeField] private GameObject speedPrefab;
    [SerializeField] private GameObject altitudePrefab;
    [SerializeField] private GameObject referencePointPrefab;
    [SerializeField] private GameObject scanButtonPrefab;
    [SerializeField] private GameObject photoButtonPrefab;
    [SerializeField] private GameObject videoButtonPrefab;
    [SerializeField] private GameObject imagePreviewPrefab;
    [SerializeField] private GameObject publicObserverSeat;
    [SerializeField] private Transform root;
    [SerializeField] private Transform rootGlobal;
    [SerializeField] private GameObject placeListObject;
    [SerializeField] private GameObject audienceResponce;
    [SerializeField] private GameObject arMarkerListPrefab;
    [SerializeField] private GameObject userListPrefab;
    [SerializeField] private GameObject ObserverCrewPrefab;
    [SerializeField] private GameObject EnterpriseRightPanelPrefab;
    [SerializeField] private GameObject EnterpriseRightPanel3DPrefab;
    [Header("Racing")]
    [SerializeField] private GameObject racingPrefab;
    [SerializeField] private GameObject weaponSelectionPrefab;
    [SerializeField] private GameObject RacePositionPrefab;
    [SerializeField] private GameObject RaceEndResultPrefab;
    [Header("Enterprize")]
    [SerializeField] private GameObject autoFlightPrefab;
    [SerializeField] private GameObject EnterprizeMiniPanelPrefab;

    private bool isLoaded;
    JsonMenu menuNetwork;
    bool multiphotoEnable;
    PhotoButton photoButton;

    [SerializeField]
    GameObject settingsButton;
    [SerializeField]
    GameObject takeofflandButton;
    [SerializeField]
    GameObject cameratiltButton;
    [SerializeField]
    GameObject camerazoomButton;
    [SerializeField]
    GameObject fpvcockpitButton;
    [SerializeField]
    GameObject changecontrolButton;
    [SerializeField]
    GameObject mobilecameraButton;
    [SerializeField]
    GameObject mobilecamerafovsettingButton;

    /// <summary>
    /// Static, so it is shared by all instances; this class only ever sets it to true, in
    /// LoadButtons.
    /// </summary>
    public static bool isTiltEnabled;
    private void Awake()
    {
        // The observer seat is only added in 3D and for observers, and it keeps its world position
        // when parented.
        if (publicObserverSeat != null && !DroneSettings.is2d)
        {
            if (DroneSettings.isObserver)
            {
                Instantiate(publicObserverSeat, transform, true);
            }
        }
        // The game mode is compared as a string, so TourismMode must match exactly.
        if (GameStateManager.gameMode == GameStateManager.TourismMode)
        {
            Instantiate(placeListObject, root, false);
            Instantiate(audienceResponce, root, false);

        }
        // The user list appears only outside basic mode, and only in free flight.
        if (!DroneSettings.basicMode)
        {
            if (GameStateManager.gameMode == GameStateManager.FreeFlightMode)
            {
                Instantiate(userListPrefab, root, false);
            }
        }
        if (ObserverCrewPrefab != null)
        {
            // && binds tighter than ||, so being in a replay room is enough on its own; otherwise
            // the user must be both isObserver3d and PUBLIC_OBSERVER.
            if (DroneSettings.isObserver3d && DroneSettings.userType == UserType.PUBLIC_OBSERVER || DroneSettings.isReplayRoom)
            {
                Instantiate(ObserverCrewPrefab, root, true);
            }
        }
        if (GameStateManager.IsRaceMode)
        {
            Instantiate(racingPrefab, root, false);
            Instantiate(weaponSelectionPrefab, root, false);
            Instantiate(RacePositionPrefab, root, false);
            Instantiate(RaceEndResultPrefab, root, false);
        }
       
        // ButtonClickUpdate sends through this, so it must be set before any dynamic button can be
        // clicked.
        menuNetwork = NetworkVariables.Instance.GetVariableInstance<JsonMenu>();

        AnalyticsManager.SendCustomEvent("cockpit");
    }

    public void Load()
    {
        // isLoaded makes repeated calls return at once, so the panels are never filled twice.
        if (isLoaded)
            return;
        isLoaded = true;
        // Each config entry is dispatched on its key, and entries with any other key are ignored.
        for (int i = 0; i < ConfigLoader.configData["cockpit"].Count; i++)
        {
            if (ConfigLoader.configData["cockpit"][i]["key"].str == "left")
            {
                LoadLeftPanel(ConfigLoader.configData["cockpit"][i]["elements"]);
            }
            else if (ConfigLoader.configData["cockpit"][i]["key"].str == "right")
            {
                LoadRightPanel(ConfigLoader.configData["cockpit"][i]["elements"]);
            }
            else if (ConfigLoader.configData["cockpit"][i]["key"].str == "markers")
            {
                if (ConfigLoader.IsPro)
                {
                    // visibleheight is read whenever height is present, so the config needs both.
                    // The casts truncate, so for example 120.9 becomes 120.
                    if (ConfigLoader.configData["cockpit"][i].HasField("height"))
                    {
                        DroneSettings.arAltitude = (int)ConfigLoader.configData["cockpit"][i]["height"].n;
                        DroneSettings.ar_visible_altitude = (int)ConfigLoader.configData["cockpit"][i]["visibleheight"].n;
                    }
                    // Marker panels are added only for pro configs, once for each markers entry.
                    Instantiate(autoFlightPrefab, rootGlobal, false);
                    Instantiate(EnterprizeMiniPanelPrefab, root, false);
                }
            }
            else if (ConfigLoader.configData["cockpit"][i]["key"].str == "buttons")
            {
                LoadButtons(ConfigLoader.configData["cockpit"][i]["elements"]);
            }
        }
    }
    private void LoadButtons(JSONObject buttonsData)
    {
        // Each key only activates a button already placed in the scene; unknown keys do nothing.
        for (int i = 0; i < buttonsData.Count; i++)
        {
            if (buttonsData[i]["key"].str == "settings")
            {
                   // Observers never get the settings button.
                   if (DroneSettings.isObserver)
                {
                    continue;
                }
                settingsButton.SetActive(true);
            }
            else if (buttonsData[i]["key"].str == "takeoffland")
            {
                takeofflandButton.SetActive(true);
            }
            else if (buttonsData[i]["key"].str == "cameratilt")
            {
                cameratiltButton.SetActive(true);
                isTiltEnabled = true;
            }
            else if (buttonsData[i]["key"].str == "camerazoom")
            {
                // Zoom stays hidden for 360 video.
                if (DroneSettings.videoMode == VideoMode.V360)
                {
                    continue;
                }
                camerazoomButton.SetActive(true);
            }
            else if (buttonsData[i]["key"].str == "fpvcockpit")
            {
                // The FPV cockpit button is skipped in 2D, and its reference may be unset, which
                // is why it is checked for null.
                if (DroneSettings.is2d)
                {
                    continue;
                }
                if (fpvcockpitButton != null)
                {
                    fpvcockpitButton.SetActive(true);
                }
            }
            else if (buttonsData[i]["key"].str == "changecontrol")
            {
                changecontrolButton.SetActive(true);
            }

        }
    }

    private void LoadLeftPanel(JSONObject leftPanelData)
    {
        for (int i = 0; i < leftPanelData.Count; i++)
        {
            var items = leftPanelData[i];
            // A dynamic entry names a server menu item through its subkey. Any other key maps to a
            // local prefab, and unknown keys give null and are skipped.
            if (items["key"].str == "dynamic")
            {
                AddButton(items["subkey"].str, leftParent);
            }
            else 
            {
                GameObject prefab = GetPrefab(items["key"].str);
                if (prefab != null)
                {
                    Instantiate(prefab, leftParent);
                }
            }
        }
    }
    private void AddButton(string key,Transform parent)
    {
        ISFSArray items = JsonUI.Menu.menuSFSO.GetSFSArray("items");
        // Every item whose id matches and whose type is button gets its own button, so duplicate
        // ids produce duplicate buttons. Items of other types with that id are ignored.
        for (int i = 0; i < items.Count; i++)
        {
            ISFSObject menuItemSFSO = items.GetSFSObject(i);
            string mKey = menuItemSFSO.GetUtfString("id");
            string menuItemType = menuItemSFSO.GetUtfString("type");
            if (mKey == key)
            {
                if (menuItemType == "button")
                {
                    AddButtonItem(mKey, menuItemSFSO, parent);
                }
            }
        }
    }
    private void AddButtonItem(string key, ISFSObject sfso,Transform parent)
    {
        JsonUI.ButtonItem button = Instantiate(buttonPrefab, parent);
        button.type = JsonUI.MenuItemType.Button;
        button.key = key;
        string title= sfso.GetUtfString("text");
        button.Load(title);
        // Subscribing here sends every click back through ButtonClickUpdate.
        button.OnItemUpdated += ButtonClickUpdate;
    }
    private void ButtonClickUpdate(JsonUI.MenuItem item)
    {
        // Looks the item up again by key in the shared menu data; if nothing matches, nothing is
        // sent.
        ISFSObject sfso = GetSFSObject(item.key);
        if (sfso == null)
            return;
        // Writes "Clicked" or an empty string into the shared object, then sends the whole menu
        // rather than just this item.
        string state = ((JsonUI.ButtonItem)item).isClicked ? "Clicked" : "";
        sfso.PutUtfString("state", state);
        menuNetwork.Send();
    }
    ISFSObject GetSFSObject(string key)
    {
        ISFSArray items = JsonUI.Menu.menuSFSO.GetSFSArray("items");
        ISFSObject sfso = null;
        // Returns the first item whose id matches, or null after the loop.
        for (int i = 0; i < items.Count; i++)
        {
            sfso = items.GetSFSObject(i);
            string mKey = sfso.GetUtfString("id");
            if (mKey == key)
            {
               
                return sfso;
            }
        }
        return null;
    }

    private void LoadRightPanel(JSONObject rightPanelData)
    {
        for (int i = 0; i < rightPanelData.Count; i++)
        {
            var items = rightPanelData[i];
            // photo and multiphoto may come in either order. A multiphoto entry that comes before
            // photo is kept in multiphotoEnable and applied when the button is created; one that
            // comes after is applied to the existing button directly.
            if (items["key"].str == "photo")
            {
                photoButton = Instantiate(photoButtonPrefab, rightParent).GetComponent<PhotoButton>();
                photoButton.SetMultiPhotoActive(multiphotoEnable);
            }
            else if (items["key"].str == "multiphoto")
            {
                 multiphotoEnable = true;
                if (photoButton != null)
                {
                    photoButton.SetMultiPhotoActive(multiphotoEnable);
                }
            }
            else
            {
                GameObject prefab = GetPrefab(items["key"].str);
                if (prefab != null)
                {
                    Instantiate(prefab, rightParent);
                }
            }
        }
        // The right panel is shown only after it has been filled.
        rightParent.gameObject.SetActive(true);
    }

    private GameObject GetPrefab(string key)
    {
        // Keys not listed here, including photo when it appears in the left panel, return null and
        // are skipped by the callers.
        switch (key)
        {
            case "compass": return compassPrefab;
            case "speed": return speedPrefab;
            case "altitude": return altitudePrefab;
            case "refpoint": return referencePointPrefab;
            case "scan": return scanButtonPrefab;
            case "video": return videoButtonPrefab;
            case "photopreview": return imagePreviewPrefab;
            default: return null;
        }
    }
}
