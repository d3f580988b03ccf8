/*
 * Shows ARMarkerManager's markers as buttons in a horizontal strip, paged by shifting
 * placeListParent by whole page widths. The strip is kept in step with the manager's add, remove,
 * select and fixed-reload events. Selecting an item highlights it and jumps to its page. An
 * optional AutoFly button sends a fly request for the selected non-fixed marker, or a cancel,
 * through SmartfoxManager, and incoming auto-fly status messages set the button state.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Paged menu of AR markers with an auto-fly button. Fixed markers (TYPE_STATIC and
/// TYPE_STATIC_IMAGE) go in fixedList and the rest in list, keyed by marker id.
/// </summary>
public class ARMakerListMenu : MonoBehaviour
{
    [SerializeField]
    private RectTransform placeListParent;

    [SerializeField]
    private GameObject ARMakerMenuItemLPrefab;
    [SerializeField]
    private GameObject ARMakerMenuItemGroundPrefab;
    [SerializeField]
    private GameObject AdminItemPrefab;

    [SerializeField]
    private GameObject NextButton;
    [SerializeField]
    private GameObject PrevButton;
    [SerializeField]
    private Text pageText;
    /// <summary>
    /// Horizontal shift per page in anchored units; page n sits at x = -(n - 1) × pageWidth.
    /// </summary>
    [SerializeField]
    private int pageWidth = 463;
    [SerializeField]
    private int numberofPages = 1;
    [SerializeField]
    private int itemsPerPage = 6;
    [SerializeField]
    private int pageSelected = 1;
    private GameObject autoflyObject;
    private Dictionary<int, ARMarkerMenuItem> list = new Dictionary<int, ARMarkerMenuItem>();
    int prevSelectedId = 1;
    /// <summary>
    /// Tells whether prevSelectedId refers to fixedList; FlyStart sends a request only for a
    /// non-fixed selection.
    /// </summary>
    bool prevSelectedFixed;
    private ToggleButton flyButtonToggle;
    private bool autoFlightEnable;
    private bool flyStarted;

    private Dictionary<int, ARMarkerMenuItem> fixedList = new Dictionary<int, ARMarkerMenuItem>();

    void Start()
    {
        // The AutoFly block is optional. Without it, autoflyObject and flyButtonToggle stay null,
        // which is why later calls use ?. on them.
        Transform flyButtonTransform = transform.Find("AutoFly/FlyButton");
        if (flyButtonTransform != null)
        {
            autoflyObject = transform.Find("AutoFly").gameObject;

            Button flyButton = flyButtonTransform.GetComponent<Button>();
            flyButton.onClick.AddListener(FlyStart);

            flyButtonToggle = flyButtonTransform.GetComponent<ToggleButton>();
            if (flyButtonToggle == null)
            {
                flyButtonToggle = flyButtonTransform.gameObject.AddComponent<ToggleButton>();
            }

            flyButtonToggle.LoadFromAddresables("autofly_start_button", "autofly_stop_button", "autofly_start_gp", "autofly_stop_gp");
            flyButtonToggle.LoadDisableSprite("autofly_start_disabled.png", false);
            // Kept hidden until markers exist and auto-flight is enabled in the config.
            autoflyObject.SetActive(false);

        }
        // Fixed items are instantiated first, so at startup they get the lowest sibling indices
        // and fill the first pages.
        LoadFixedMarkers();

        foreach (ARMarker item in ARMarkerManager.Instance.MakerDictionary.Values)
        {
            AddMarker(item);
        }

        // Without the key, auto-flight stays off. It is read after the initial markers were added,
        // so the AutoFly block is shown here for markers that already exist.
        if (ConfigLoader.configData.HasField("autoflight"))
        {
            autoFlightEnable = ConfigLoader.configData["autoflight"].b;
        }
        if (autoFlightEnable && list.Count + fixedList.Count > 0)
            autoflyObject?.SetActive(true);

        ARMarkerManager.onAddMaker += AddMarker;
        ARMarkerManager.onRemoveMaker += RemoveMarker;
        ARMarkerManager.onMarkerSelected += MarkerSelected;

        NextButton.GetComponent<Button>().onClick.AddListener(NextClicked);
        PrevButton.GetComponent<Button>().onClick.AddListener(PrevClicked);

        SmartfoxPublicMessages.OnAutoFlyStatus += OnAutoFlyStatus;
        GameStateManager.onMissionEnd += OnMissionEnd;
        ARMarkerManager.onFixedMarkersLoad += LoadFixedMarkers;

    }

    void OnDestroy()
    {
        ARMarkerManager.onAddMaker -= AddMarker;
        ARMarkerManager.onRemoveMaker -= RemoveMarker;
        ARMarkerManager.onMarkerSelected -= MarkerSelected;

        SmartfoxPublicMessages.OnAutoFlyStatus -= OnAutoFlyStatus;
        GameStateManager.onMissionEnd -= OnMissionEnd;
        ARMarkerManager.onFixedMarkersLoad -= LoadFixedMarkers;

    }

    void LoadFixedMarkers()
    {
        foreach(ARMarkerMenuItem objItem in fixedList.Values)
            Destroy(objItem.gameObject);
        fixedList.Clear();

        foreach (ARMarker item in ARMarkerManager.Instance.fixedMarkers.Values)
        {
            AddMarker(item);
        }
    }
    /// <summary>
    /// Toggles the flight. When idle, it sends a request only if the last selection is a non-fixed
    /// item still in list; otherwise flyStarted stays false and the toggle is set back off. When
    /// flying, it always sends a cancel and clears the flag without waiting for a status reply.
    /// </summary>
    public void FlyStart()
    {
        if (flyStarted == false)
        {
            if (!prevSelectedFixed && list.ContainsKey(prevSelectedId))
            {
                flyStarted = true;

                // The marker data comes from the manager's dictionary under the same id as the
                // menu item.
                ARMarker marker = ARMarkerManager.Instance.MakerDictionary[prevSelectedId];

                SmartfoxManager.instance.sfsPublicMessages.SendAutoFly(marker);
            }
        }
        else
        {
            SmartfoxManager.instance.sfsPublicMessages.SendAutoFlyCancel();
            flyStarted = false;  
        }
        flyButtonToggle.isOn = flyStarted;
        SoundManager.instance.PlayButtonClick();

    }

    /// <summary>
    /// Server status 1 means flying and any other value means not flying; this overrides the local
    /// flag set in FlyStart.
    /// </summary>
    void OnAutoFlyStatus(int status)
    {
        if (status == 1)
            flyStarted = true;
        else
            flyStarted = false;
        if (flyButtonToggle != null)
            flyButtonToggle.isOn = flyStarted;
    }

    public void NextClicked()
    {
        Debug.Log("Next clicked");
        if (pageSelected < numberofPages)
        {
            pageSelected++;
            UpdatePage();
        }
        SoundManager.instance.PlayButtonClick();
    }
    public void PrevClicked()
    {
        if (pageSelected > 1)
        {
            pageSelected--;
            UpdatePage();
        }
        SoundManager.instance.PlayButtonClick();
    }

    /// <summary>
    /// Example with pageWidth 463: page 3 shifts the strip to x = -926. Next shows below the last
    /// page, Prev shows above the first, and the page counter shows only when there is more than
    /// one page.
    /// </summary>
    void UpdatePage()
    {
        placeListParent.anchoredPosition = new Vector2(-(pageSelected - 1) * pageWidth, 0);

        if (pageSelected > 0 && pageSelected < numberofPages)
            NextButton.SetActive(true);
        else
            NextButton.SetActive(false);

        if (pageSelected > 1 && pageSelected <= numberofPages)
            PrevButton.SetActive(true);
        else
            PrevButton.SetActive(false);

        if (numberofPages > 1)
            pageText.gameObject.SetActive(true);
        else
            pageText.gameObject.SetActive(false);

        pageText.text = pageSelected.ToString() + "/" + numberofPages.ToString();
    }
    void AddMarker(ARMarker marker)
    {
        GameObject listObject;

        // Fixed types and any unlisted type use the ground prefab, TYPE_NORMAL uses the L prefab
        // and type 0 uses the admin prefab; the first matching branch wins.
        if (marker.type == ARMarkerManager.TYPE_STATIC || marker.type == ARMarkerManager.TYPE_STATIC_IMAGE)
        {
            listObject = Instantiate(ARMakerMenuItemGroundPrefab, placeListParent, false);
        }
        else
        if (marker.type == ARMarkerManager.TYPE_NORMAL)
        {
            listObject = Instantiate(ARMakerMenuItemLPrefab, placeListParent, false);
        }
        else
        if (marker.type == 0)
        {
            listObject = Instantiate(AdminItemPrefab, placeListParent, false);
        }
        else
        {
            listObject = Instantiate(ARMakerMenuItemGroundPrefab, placeListParent, false);
        }
        ARMarkerMenuItem makerItem = listObject.GetComponent<ARMarkerMenuItem>();

        // These are copied into locals so the click lambda captures this marker's id and fixed
        // flag.
        int id = marker.id;
        int markerType = marker.type;
        bool isFixed = (marker.type == ARMarkerManager.TYPE_STATIC || marker.type == ARMarkerManager.TYPE_STATIC_IMAGE);

        makerItem.SetPlace(id.ToString(), marker.placeName);

        // Observers get no click handler, so their items cannot start a selection.
        if (DroneSettings.isObserver == false)
        {
            listObject.GetComponent<Button>().onClick.AddListener(() => {
                ARMarkerManager.Instance.ItemSelected(id, isFixed);
            });
        }
        // Dictionary.Add throws on an id already in the chosen dictionary.
        if (marker.type == ARMarkerManager.TYPE_STATIC || marker.type == ARMarkerManager.TYPE_STATIC_IMAGE)
        {
            fixedList.Add(id, makerItem);
        }
        else
        {
            list.Add(marker.id, makerItem);

        }

        calculatePageCount();

        if (autoFlightEnable)
        {
            autoflyObject?.SetActive(true);
        }

        UpdatePage();
    }

    /// <summary>
    /// Ceiling division with a floor of one page. 7 items at 6 per page give 1 + 6 / 6 = 2, 6 items
    /// give 1 + 5 / 6 = 1, and 0 items give 1 + (-1) / 6 = 1 because integer division truncates
    /// toward zero.
    /// </summary>
    void calculatePageCount()
    {
        int totalitems = list.Count + fixedList.Count;

        numberofPages = 1 + (totalitems - 1) / itemsPerPage;

     }

    /// <summary>
    /// Only non-fixed ids are handled, and the key must exist or the indexer throws. AutoFly is
    /// hidden once list is empty even if fixed items remain, the page is clamped to the new count,
    /// and the fly button stays disabled until the next selection enables it.
    /// </summary>
    void RemoveMarker(int key)
    {
        Destroy(list[key].gameObject);
        list.Remove(key);
        calculatePageCount();
        if (list.Count < 1)
        {
            autoflyObject?.SetActive(false);
        }

        if (pageSelected > numberofPages)
        {
            pageSelected = numberofPages;
        }
        UpdatePage();

        flyButtonToggle?.SetEnable(false);

    }

    void MarkerSelected(int id,bool isFixed)
    {
        if (list.ContainsKey(prevSelectedId))
        {
            list[prevSelectedId].SetPlaceSelected(false);
        }

        if (fixedList.ContainsKey(prevSelectedId))
        {
            fixedList[prevSelectedId].SetPlaceSelected(false);
        }
        // An id of -1 only clears the previous highlight and leaves the stored selection and the
        // fly button unchanged.
        if (id == -1)
            return;

        if (isFixed)
        {
            {
                fixedList[id].SetPlaceSelected(true);
            }
        }
        else
        {
            list[id].SetPlaceSelected(true);
        }

        prevSelectedId = id;
        prevSelectedFixed = isFixed;

        flyButtonToggle?.SetEnable(true);
        int index=0;
        if (isFixed)
        {
            index= fixedList[prevSelectedId].transform.GetSiblingIndex();
        }
        else
        {
            index = list[prevSelectedId].transform.GetSiblingIndex();
        }

        // The sibling index is 0-based among all children of placeListParent; index 7 at 6 per
        // page gives page 1 + 7 / 6 = 2. The check below skips the jump when that page is past the
        // current page count.
        int newPageIndex = 1 + ((index) / itemsPerPage);

        if (newPageIndex <= numberofPages)
        {
            pageSelected = newPageIndex;
            UpdatePage();
        }

    }

    /// <summary>
    /// Hides the whole menu at mission end; the subscriptions stay until OnDestroy.
    /// </summary>
    void OnMissionEnd()
    {
        gameObject.SetActive(false);
    }

}
