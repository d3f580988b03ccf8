/*
 * Shows markers on a 2D map as clickable items. Each item sits at its offset from the map centre
 * times the map factors. Items of the two static types go in fixedList and all others in list,
 * both keyed by marker id. Start draws the manager's current markers, then follows its events for
 * adds, removals, ground-unit moves, selections and fixed-set reloads. Reference-point, map-data
 * and maximize events reposition or rescale items. A click in add mode turns the click point back
 * into coordinates and asks the manager for a new marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ARMarkerMap : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject ARMakerMapItemLPrefab;
    [SerializeField] private RectTransform referencePoint;

    [SerializeField] private GameObject displayObject;
    [SerializeField] private RawImage displayImage;
    [SerializeField] private Text displayText;
    [SerializeField] private Text displayNumText;
    [SerializeField] private Text displayHeaderText;

    [SerializeField] private Transform objectsParent;
    Dictionary<int, ARMarkerMapItem> list = new Dictionary<int, ARMarkerMapItem>();

    Dictionary<int, ARMarkerMapItem> fixedList = new Dictionary<int, ARMarkerMapItem>();
    /// <summary>
    /// The last fixed item highlighted by DisplayPlaceDetail, tracked apart from prevSelectedId.
    /// </summary>
    int prevButtonSelected = 1;
    int prevSelectedId;
    /// <summary>
    /// Kept so UpdateAllMarkers can place the reference point again with new map data.
    /// </summary>
    bool refSet;
    double refLon, refLat;
    /// <summary>
    /// The scale given to non-fixed items when created; MapMaximized updates it.
    /// </summary>
    Vector3 itemScale = Vector3.one;

    private void Start()
    {
        // Existing state is drawn before subscribing, so markers made before this map appeared are
        // shown too.
        LoadFixedMarkers();

        foreach (ARMarker marker in ARMarkerManager.Instance.MakerDictionary.Values)
        {
            AddMarker(marker);
        }
       
        ARMarkerManager.onFixedMarkersLoad += LoadFixedMarkers;
        ARMarkerManager.onAddMaker += AddMarker;
        ARMarkerManager.onRemoveMaker += RemoveMarker;
        ARMarkerManager.onMarkerSelected += MarkerSelected;
        SmartfoxPublicMessages.OnRefPointSeted += SetRefPoint;
        MapSizeController.OnMaximized += MapMaximized;
        GameStateManager.MapDataLoaded += UpdateAllMarkers;
        ARMarkerManager.onUpdateMakerGround += UpdateMarkerGround;
        // Picks up a reference point that may have been set before the subscription above.
        SetRefPoint(SmartfoxManager.instance.isRefPointSet, SmartfoxManager.instance.refLongitude, SmartfoxManager.instance.refLatitude);
    }

    private void OnDestroy()
    {
        ARMarkerManager.onAddMaker -= AddMarker;
        ARMarkerManager.onRemoveMaker -= RemoveMarker;
        ARMarkerManager.onMarkerSelected -= MarkerSelected;
        SmartfoxPublicMessages.OnRefPointSeted -= SetRefPoint;
        ARMarkerManager.onUpdateMakerGround -= UpdateMarkerGround;
        MapSizeController.OnMaximized -= MapMaximized;
        ARMarkerManager.onFixedMarkersLoad -= LoadFixedMarkers;
        GameStateManager.MapDataLoaded -= UpdateAllMarkers;
    }

    void LoadFixedMarkers()
    {
        // Rebuilds from scratch: old fixed items are destroyed and the list cleared, so a reload
        // does not hit duplicate keys.
        foreach (ARMarkerMapItem item in fixedList.Values)
        {
            Destroy(item.gameObject);
        }
        fixedList.Clear();


        foreach (ARMarker marker in ARMarkerManager.Instance.fixedMarkers.Values)
        {
            AddMarker(marker);
        }

    }

    void UpdateMarkerGround(ARMarker marker)
    {
        // Only non-fixed items move. With mapXFactor 1000, a marker 0.01 degrees west of the
        // centre lands at x = 10.
        if (list.ContainsKey(marker.id))
        {
            int id = marker.id;
            float x, y;
            x = (float)((DroneSettings.mapData.centerLongitude - marker.longitude) * DroneSettings.mapData.mapXFactor);
            y = (float)((DroneSettings.mapData.centerLatitude - marker.latitude) * DroneSettings.mapData.mapYFactor);

            list[id].GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
    }

    /// <summary>
    /// Runs when map data loads, because items and the reference point placed earlier used the old
    /// centre and factors.
    /// </summary>
    void UpdateAllMarkers()
    {
        foreach (ARMarkerMapItem item in list.Values)
        {
            float x, y;
            x = (float)((DroneSettings.mapData.centerLongitude - item.marker.longitude) * DroneSettings.mapData.mapXFactor);
            y = (float)((DroneSettings.mapData.centerLatitude - item.marker.latitude) * DroneSettings.mapData.mapYFactor);

            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }

        foreach (ARMarkerMapItem item in fixedList.Values)
        {
            float x, y;
            x = (float)((DroneSettings.mapData.centerLongitude - item.marker.longitude) * DroneSettings.mapData.mapXFactor);
            y = (float)((DroneSettings.mapData.centerLatitude - item.marker.latitude) * DroneSettings.mapData.mapYFactor);

            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
        SetRefPoint(refSet, refLon, refLat);
    }

    void AddMarker(ARMarker marker)
    {
        GameObject obj = Instantiate(ARMakerMapItemLPrefab, objectsParent, false);

        ARMarkerMapItem item = obj.GetComponent<ARMarkerMapItem>();

        // The id is copied to a local so the click handler keeps this marker's id.
        int id = marker.id;
        bool isFixed = (marker.type == ARMarkerManager.TYPE_STATIC || marker.type == ARMarkerManager.TYPE_STATIC_IMAGE);

        item.Load(id + "", marker.type);

        // Observers get items with no click action.
        if(!DroneSettings.isObserver)
            obj.GetComponent<Button>().onClick.AddListener(() => {

                ARMarkerManager.Instance.ItemSelected(id,isFixed);
            });

        // Add throws if the chosen list already holds this id.
        if (isFixed)
            fixedList.Add(marker.id, item);
        else
            list.Add(marker.id, item);

        item.marker = marker;
        if (!isFixed)
            obj.transform.localScale = itemScale;
        if (marker.type == ARMarkerManager.TYPE_STATIC_IMAGE)
        {
            item.imageUrl = marker.imageURL;
            item.description = marker.description;
        }
        float x, y;
        x = (float)((DroneSettings.mapData.centerLongitude - marker.longitude) * DroneSettings.mapData.mapXFactor);
        y = (float)((DroneSettings.mapData.centerLatitude - marker.latitude) * DroneSettings.mapData.mapYFactor);

        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }

    /// <summary>
    /// Expects the key to be in list; a fixed or absent id makes the indexer throw.
    /// </summary>
    void RemoveMarker(int key)
    {
        Destroy(list[key].gameObject);
        list.Remove(key);
    }

    void MarkerSelected(int id, bool isFixed)
    {
        Debug.Log("Marker selected");
        
        // The previous id is cleared in both lists because it may have been a fixed or a live
        // item.
        if (list.ContainsKey(prevSelectedId))
        {
            list[prevSelectedId].ButtonSelected(false);
        }

        if (fixedList.ContainsKey(prevSelectedId))
        {
            fixedList[prevSelectedId].ButtonSelected(false);
        }

        // An id of -1 only clears the highlight and leaves prevSelectedId unchanged.
        if (id == -1)
        {
            return;
        }
        if (isFixed)
        {
            fixedList[id].ButtonSelected(true);
            // The detail panel opens only once the fixed item has a loaded image.
            if (fixedList[id].imageTexture != null)
            {
                DisplayPlaceDetail(id);
            }
        }
        

        else
            list[id].ButtonSelected(true);

        prevSelectedId = id;
    }


    public void DisplayPlaceDetail(int id)
    {
        Debug.Log(" marker selected disaplay" + id);

        if (displayObject != null)
        {
            displayObject.SetActive(true);
        }

        // The description is written only when the image view exists.
        if (displayImage != null)
        {
            displayImage.gameObject.SetActive(true);
            displayImage.texture = fixedList[id].imageTexture;
            displayText.text = fixedList[id].description;
        }

        if (displayNumText != null)
        {
            displayNumText.text = id + "";
        }
        if (displayHeaderText != null)
        {
            displayHeaderText.text = fixedList[id].marker.placeName;
        }


        if (fixedList.ContainsKey(prevButtonSelected))
            fixedList[prevButtonSelected].ButtonSelected(false);
        fixedList[id].ButtonSelected(true);
        prevButtonSelected = id;

    }
    

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("pointer click 0");
        // Clicks add markers only in free flight or discovery mode, with add mode on and not as an
        // observer.
        if (!(GameStateManager.IsFreeFlightMode || GameStateManager.IsDiscoveryMode))
            return;

        Debug.Log("pointer click ");
        if (MouseFuntionSelection.isAddMakerActive() && !DroneSettings.isObserver)
        {
            Debug.Log("pointer click 1");
            if(! RectTransformUtility.ScreenPointToLocalPointInRectangle(this.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out Vector2 mouseAbsolute))
                return;


            Debug.Log("LocalCursor:" + mouseAbsolute);

            double longitude, latitude;
            // The inverse of item placement. With mapXFactor 1000, a local x of 10 gives longitude
            // = centre − 0.01, which the manager then projects into the world.
            longitude = DroneSettings.mapData.centerLongitude - mouseAbsolute.x / DroneSettings.mapData.mapXFactor;
            latitude = DroneSettings.mapData.centerLatitude - mouseAbsolute.y / DroneSettings.mapData.mapYFactor;

            ARMarkerManager.AddMaker(longitude, latitude);
        }

    }

    public void SetRefPoint(bool isSet, double lon, double lat)
    {
        // Values are stored before the null check, so UpdateAllMarkers can reuse them.
        refSet = isSet;
        refLon = lon;
        refLat = lat;
        if (referencePoint == null)
            return;

        if (isSet)
        {
            referencePoint.gameObject.SetActive(true);

            float x, y;
            x = (float)((DroneSettings.mapData.centerLongitude - lon) * DroneSettings.mapData.mapXFactor);
            y = (float)((DroneSettings.mapData.centerLatitude - lat) * DroneSettings.mapData.mapYFactor);

            referencePoint.anchoredPosition = new Vector2(x, y);
        }
        else
        {
            referencePoint.gameObject.SetActive(false);
        }
    }

    void MapMaximized(bool isMaximized)
    {
        Vector3 scale = Vector3.one;

        if (isMaximized)
        {
            scale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        // Only non-fixed items are rescaled, and those added later take the same scale; fixed
        // items keep theirs.
        itemScale = scale;
        foreach (ARMarkerMapItem item in list.Values)
            item.transform.localScale = scale;

    }

}
