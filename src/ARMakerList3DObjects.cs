/*
 * Mirrors the markers held by ARMarkerManager as 3D objects under the shared AR parent, and
 * creates, moves, highlights and destroys them as the manager's static events fire. Each object is
 * placed by turning the marker's latitude and longitude into local x and z offsets from the map
 * centre, with its height taken from DroneSettings.arAltitude. A compass altitude update later
 * re-applies that height to every object. Start loads the existing markers before subscribing, so
 * the events only carry later changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one 3D object per AR marker under ClientARObjectManager's arParent. Markers of type
/// TYPE_STATIC and TYPE_STATIC_IMAGE go in fixedList, all others in list, keyed by marker id.
/// </summary>
public class ARMakerList3DObjects : MonoBehaviour
{
    [SerializeField]
    private GameObject arMakerPrefab;
    [SerializeField]
    private GameObject arMakerGround;
    [SerializeField]
    private GameObject arMakerAdmin;
    [SerializeField]
    private GameObject arMakerImage;
    private Dictionary < int, ARMarker3DItem> list = new Dictionary<int, ARMarker3DItem>();

    private Dictionary<int, ARMarker3DItem> fixedList = new Dictionary<int, ARMarker3DItem>();
    /// <summary>
    /// Id of the last selected marker. It is looked up in both dictionaries because a selection
    /// event does not say which one held the previous marker, and it stays unchanged when id -1
    /// clears the selection.
    /// </summary>
    int prevSelectedId = 1;

    void Start()
    {
        LoadFixedMarkers();
        LoadMakers();

        ARMarkerManager.onAddMaker += AddMakerObject ;
        ARMarkerManager.onRemoveMaker += RemoveMarker ;
        ARMarkerManager.onMarkerSelected += MarkerSelected;
        ARMarkerManager.onUpdateMakerGround += UpdateMakerGround;
        ARMarkerManager.onFixedMarkersLoad += LoadFixedMarkers;
        CompassVideoCalibration.OnAltitudeUpdate += OnAltitudeUpdate;

    }

    private void OnDestroy()
    {
        ARMarkerManager.onAddMaker -= AddMakerObject ;
        ARMarkerManager.onRemoveMaker -= RemoveMarker ;
        ARMarkerManager.onMarkerSelected -= MarkerSelected;
        ARMarkerManager.onUpdateMakerGround -= UpdateMakerGround;
        ARMarkerManager.onFixedMarkersLoad -= LoadFixedMarkers;
        CompassVideoCalibration.OnAltitudeUpdate -= OnAltitudeUpdate;

        // Unity's overloaded null check skips entries whose objects were already destroyed.
        foreach (ARMarker3DItem item in list.Values)
        {
            if (item!=null  && item.gameObject != null)
            {
                Destroy(item.gameObject);
            }
        }

    }

    void LoadMakers() { 
        foreach(ARMarker item in ARMarkerManager.Instance.MakerDictionary.Values)
        {
            AddMakerObject(item);
        }
    }
    /// <summary>
    /// Destroys and forgets the current fixed objects first, so a reload through onFixedMarkersLoad
    /// does not call Dictionary.Add with ids already present, which would throw.
    /// </summary>
    void LoadFixedMarkers() { 
        foreach (ARMarker3DItem objItem in fixedList.Values)
            Destroy(objItem.gameObject);

        fixedList.Clear();

        foreach (ARMarker item in ARMarkerManager.Instance.fixedMarkers.Values)
        {
            AddMakerObject(item);
        }
    }

    /// <summary>
    /// Only non-fixed markers already in list are moved, and fixed or unknown ids are ignored. The
    /// object is handed a target through SetTargetPosition instead of having its position set
    /// directly.
    /// </summary>
    void UpdateMakerGround(ARMarker marker)
    {
        if (list.ContainsKey(marker.id))
        {
            float centerLatitudeCos = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.Deg2Rad);

            Vector3 makeLocationPostion = new Vector3((float)((marker.longitude - DroneSettings.mapData.centerLongitude) * centerLatitudeCos) * 364173f, DroneSettings.arAltitude, (float)(marker.latitude - DroneSettings.mapData.centerLatitude) * 364173f);

            list[marker.id].SetTargetPosition(makeLocationPostion);

        }
    }

    void AddMakerObject(ARMarker marker)
    {
        // A missing prefab is only logged; the method still goes on to instantiate.
        if (arMakerPrefab == null)
            Debug.Log(" AddMakerObject 3D " + name);
        bool isFixed = (marker.type == ARMarkerManager.TYPE_STATIC || marker.type == ARMarkerManager.TYPE_STATIC_IMAGE);  

        GameObject makerObject;
        // Prefab by type: TYPE_STATIC and any unlisted type such as TYPE_NORMAL use arMakerPrefab,
        // TYPE_STATIC_IMAGE uses the image prefab, 0 the admin prefab and 1 the ground prefab.
        if (marker.type == ARMarkerManager.TYPE_STATIC)
        {
            makerObject = Instantiate(arMakerPrefab, ClientARObjectManager.instance.arParent);
        }
        else if (marker.type == ARMarkerManager.TYPE_STATIC_IMAGE)
        {
            makerObject = Instantiate(arMakerImage, ClientARObjectManager.instance.arParent);
        }
        else if (marker.type == 0)
        {
            makerObject = Instantiate(arMakerAdmin, ClientARObjectManager.instance.arParent);
        }
        else if (marker.type == 1)
        {
            makerObject = Instantiate(arMakerGround, ClientARObjectManager.instance.arParent);
        }
        else
        {
            makerObject = Instantiate(arMakerPrefab, ClientARObjectManager.instance.arParent);
        }

        // x is the longitude difference scaled by the cosine of the centre latitude, and z is the
        // latitude difference; both are multiplied by 364173. Example: a centre latitude of 60
        // degrees gives cos 0.5, so a marker 0.002 degrees east and 0.001 degrees north lands at x
        // = 0.002 × 0.5 × 364173 ≈ 364.2 and z ≈ 364.2.
        float centerLatitudeCos = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.Deg2Rad);
        Vector3 makeLocationPostion = new Vector3((float)((marker.longitude - DroneSettings.mapData.centerLongitude) * centerLatitudeCos) * 364173f, DroneSettings.arAltitude, (float)(marker.latitude - DroneSettings.mapData.centerLatitude) * 364173f);

        makerObject.transform.localPosition = makeLocationPostion;

        // The prefab must carry ARMarker3DItem, because the result is used without a null check.
        ARMarker3DItem markerItem = makerObject.GetComponent<ARMarker3DItem>();
        if (marker.type == ARMarkerManager.TYPE_STATIC_IMAGE)
        {
            markerItem.SetTitle(marker.placeName);
            markerItem.imageUrl = marker.imageURL;
        }
        else
        {
            // Non-image markers show the id in large text above the place name. Image markers
            // (TYPE_STATIC_IMAGE) show only the name and carry the image URL.
            markerItem.SetTitle("<size=200>" + marker.id.ToString() + "</size>\n" + marker.placeName);
        }
        // Dictionary.Add throws if the id is already in the chosen dictionary, so each id can be
        // added only once per dictionary.
        if (isFixed)
        {
            fixedList.Add(marker.id, markerItem);
        }
        else
        {
            list.Add(marker.id, markerItem);
        }
    }

    /// <summary>
    /// The key must be in list; the indexer throws KeyNotFoundException for fixed or unknown ids.
    /// </summary>
    void RemoveMarker(int key)
    {
        Destroy(list[key].gameObject);
        list.Remove(key);
    }

    void MarkerSelected(int id,bool isFixed)
    {
        if (list.ContainsKey(prevSelectedId))
        {
            list[prevSelectedId].SetSelected(false);
        }
        if (fixedList.ContainsKey(prevSelectedId))
        {
            fixedList[prevSelectedId].SetSelected(false);
        }
        // An id of -1 only clears the previous highlight.
        if (id == -1)
            return;
        // isFixed picks the dictionary, and the id must exist there or the indexer throws.
        if (isFixed)
        {
            fixedList[id].SetSelected(true);
        }
        else
        {
            list[id].SetSelected(true);
        }
        prevSelectedId = id;
    }

    /// <summary>
    /// Only y changes, so the horizontal placement is kept while both dictionaries follow the new
    /// DroneSettings.arAltitude.
    /// </summary>
    void OnAltitudeUpdate()
    {
        foreach (ARMarker3DItem markerItem3D in list.Values)
        {
            if (markerItem3D != null && markerItem3D.gameObject != null)
            {
                var pos = markerItem3D.transform.localPosition;
                pos.y = DroneSettings.arAltitude;
                markerItem3D.transform.localPosition = pos;
            }
        }
        foreach (ARMarker3DItem markerItem3D in fixedList.Values)
        {
            if (markerItem3D != null && markerItem3D.gameObject != null)
            {
                var pos = markerItem3D.transform.localPosition;
                pos.y = DroneSettings.arAltitude;
                markerItem3D.transform.localPosition = pos;
            }
        }

    }
}
