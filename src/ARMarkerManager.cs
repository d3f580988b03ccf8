/*
 * Keeps the shared set of AR markers for a session and keeps it in step with peers through
 * SmartFox messages. Live markers sit in makerDictionary by a counted id. Markers tied to a moving
 * user also sit in groundUnits by that user's SmartFox id, as the same objects. Mission markers
 * loaded from the server are kept apart in fixedMarkers. On the main pilot, new markers get an id,
 * are stored and broadcast; other clients send add and remove requests and apply incoming changes
 * through the Remote methods. Coordinates are projected to world positions around the map centre,
 * and the static events tell views such as the map what changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using UnityEngine.Rendering;
using Sfs2X.Util;
using UnityEngine.Networking;
using Sfs2X.Entities;
using UnityEngine.EventSystems;
using Sfs2X.Core;

public static class ExtensionMethods
{
    /// <summary>
    /// Lets an AsyncOperation be awaited: a TaskCompletionSource is completed with null when the
    /// operation's completed event fires, and that task's awaiter is returned.
    /// </summary>
    public static System.Runtime.CompilerServices.TaskAwaiter GetAwaiter(this AsyncOperation asyncOp)
    {
        var tcs = new System.Threading.Tasks.TaskCompletionSource<object>();
        asyncOp.completed += obj => { tcs.SetResult(null); };
        return ((System.Threading.Tasks.Task)tcs.Task).GetAwaiter();
    }
}

/// <summary>
/// A plain record shared by reference between the dictionaries and the event listeners, so an
/// in-place update is seen wherever the marker is held.
/// </summary>
public class ARMarker
{
    public int id;
    /// <summary>
    /// The SmartFox user id for ground units; 0 for markers made through the coordinate AddMaker
    /// overloads and for fixed markers.
    /// </summary>
    public int sfsId;
    public int type;
    public Vector3 position;
    public double longitude;
    public double latitude;
    public string placeName;
    public string description;
    public string imageURL; //uniform resource locator
    /// <summary>
    /// Time.time of the last position update. Update drops a ground unit once this is more than 5
    /// seconds old.
    /// </summary>
    public float timeStamp;
}
public class ARMarkerManager : MonoBehaviour
{
    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscriber does not throw.
    /// </summary>
    public static event Action<ARMarker> onAddMaker = delegate { };
    public static event Action<int> onRemoveMaker = delegate { };
    public static event Action<int,bool> onMarkerSelected = delegate { };
    public static event Action onFixedMarkersLoad = delegate { };
    public static event Action<ARMarker> onUpdateMakerGround = delegate { };

    /// <summary>
    /// TYPE_NORMAL marks hand-placed markers. Any other type given to AddMarker is registered as a
    /// ground unit, and the map treats the two static types as fixed.
    /// </summary>
    public const int TYPE_NORMAL = 2;
    public const int TYPE_STATIC = 3;
    public const int TYPE_STATIC_IMAGE = 4;

    /// <summary>
    /// Live markers keyed by the counter id. groundUnits holds the same objects keyed by sfsId, and
    /// fixedMarkers is a separate set keyed by the server's id.
    /// </summary>
    Dictionary<int, ARMarker> makerDictionary = new Dictionary<int, ARMarker>();

    Dictionary<int, ARMarker> groundUnits = new Dictionary<int, ARMarker>();
    public Dictionary<int, ARMarker> fixedMarkers = new Dictionary<int, ARMarker>();

    /// <summary>
    /// Set in Awake, so the static methods use the most recently awakened manager.
    /// </summary>
    static ARMarkerManager instance;
    public static ARMarkerManager Instance { get { return instance; } }

    /// <summary>
    /// Marker id counter. It is incremented before use, so after a reset the first marker gets id
    /// 1.
    /// </summary>
    int id;
    int itemSelectedId;

    [HideInInspector]
    public bool isAddActive;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        Network.NetworkManager.Instance.AddMessageListener("gps_lla", OnDynamicMarkerUpdate);
        Network.NetworkManager.Instance.AddMessageListener("gps_lla_hh", OnDynamicMarkerUpdate);
    }

    private void OnDestroy()
    {
        Network.NetworkManager.Instance.RemoveMessageListener("gps_lla", OnDynamicMarkerUpdate);
        Network.NetworkManager.Instance.RemoveMessageListener("gps_lla_hh", OnDynamicMarkerUpdate);
    }

    private void Update()
    {
        if (DroneSettings.isMainPilot)
        {
            // At most one stale unit is removed per frame, and only after the loop, because
            // changing groundUnits inside the foreach would break the enumeration. Two units that
            // go stale together are removed over two frames.
            int key = -1;
            foreach (ARMarker marker in groundUnits.Values)
            {
                if ((Time.time - marker.timeStamp) > 5)
                {
                    key = marker.sfsId;
                    break;
                }
            }
            if (key != -1)
                RemoveGroundMarker(key);
        }
    }

    public void RemoveGroundMarker(int uid)
    {
        if (DroneSettings.isMainPilot)
        {
            if (groundUnits.ContainsKey(uid))
            {
                // Takes a SmartFox id and looks up the marker id first, because listeners and
                // peers are keyed by marker id.
                int markerId = groundUnits[uid].id;
                onRemoveMaker(markerId);
                groundUnits.Remove(uid);
                makerDictionary.Remove(markerId);
                SmartfoxManager.instance.sfsPublicMessages.SendRemoveARObject(markerId);
            }
        }
    }

    public Dictionary<int, ARMarker> MakerDictionary { get => makerDictionary; }

   //sfs

    public void OnDynamicMarkerUpdate(BaseEvent evt)
    {
        if (DroneSettings.mapData == null)
            return;

        //data = [lat, lng, alt, uId, type, name]

        ISFSObject data = (SFSObject)evt.Params["data"];
        double latitude = data.GetDouble("lat");
        double longitude = data.GetDouble("lng");
        double altitude = data.GetDouble("alt");

        // Accepts the sender under either spelling of the key.
        int sender = 0;
        if (data.ContainsKey("uId"))
            sender = data.GetInt("uId");
        else
            sender = data.GetInt("uid");

        int type = data.GetInt("type");
        string name = data.GetUtfString("name");

        // Longitude offsets are scaled by the cosine of the centre latitude. At a centre latitude
        // of 60 degrees, kf is 0.5, so 0.001 degrees east gives x ≈ 0.001 × 0.5 × 364173 ≈ 182.1,
        // and 0.001 degrees north gives z ≈ 364.2.
        float kf = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.PI / 180);
        float x = (float)((longitude - DroneSettings.mapData.centerLongitude) * kf) * 364173.0f;
        float z = (float)(latitude - DroneSettings.mapData.centerLatitude) * 364173.0f;

        // Unlike the other paths, the height comes from the message's altitude, not
        // DroneSettings.arAltitude.
        Vector3 pos = new Vector3(x, (float)altitude, z);

        // A known sender is moved in place and its timestamp refreshed, which keeps Update from
        // expiring it.
        if (groundUnits.ContainsKey(sender))
        {
            //update 
            ARMarker marker = groundUnits[sender];
            marker.position = pos;
            marker.longitude = longitude;
            marker.latitude = latitude;
            marker.timeStamp = Time.time;

            onUpdateMakerGround(marker);
           
        }
        else
        {
            // Only the main pilot adds unknown senders; other clients ignore them here.
            if (DroneSettings.isMainPilot)
            {
               // A sender named Admin is shown as Onsite.
               if(name== "Admin")
                {
                    name = "Onsite";
                }
                AddDynamicMarker(pos, longitude, latitude, type, sender, name);
            }
        }
    }

    IEnumerator LoadMissionMarker()
    {
        string url = DroneSettings.GetUrl("MissionMarkers", DroneSettings.activeMarkerMissionId.ToString());

        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();

            if (uwr.result == UnityWebRequest.Result.Success)
            {
                JSONObject jsonNode = new JSONObject(uwr.downloadHandler.text);
                // Only a success flag of exactly 1 replaces the fixed set; any other response
                // leaves the previous fixed markers as they were.
                if (jsonNode["success"].n == 1f)
                {
                    fixedMarkers.Clear();

                    JSONObject markers = jsonNode["info"]["objects"];

                    // A single one-second wait gives the map data a chance to arrive, since
                    // AddFixedMarker projects with it.
                    if (DroneSettings.mapData == null)
                        yield return new WaitForSeconds(1);

                    for (int i = 0; i < markers.Count; i++)
                    {
                        string name = markers[i]["place_name"].str;
                        int id = (int)markers[i]["id"].n;

                        double latitude, longitude;
                        // Coordinates arrive as strings, and a value that fails to parse becomes
                        // 0.
                        double.TryParse(markers[i]["longitude"].str, out longitude);
                        double.TryParse(markers[i]["latitude"].str, out latitude);
                        string imageURL = "";
                        string description = "";
                        string type = markers[i]["type"].str;//0 marker type, 1 image type
                        int markType = ARMarkerManager.TYPE_STATIC;
                        // Type "1" makes an image marker with an image address. Any other value
                        // stays TYPE_STATIC with an empty image and description.
                        if (type == "1")
                        {
                            markType = ARMarkerManager.TYPE_STATIC_IMAGE;
                            imageURL = markers[i]["place_image"].str;
                            description = markers[i]["place_image"].str;
                        }

                        Debug.Log("id " + id);
                        AddFixedMarker(id, longitude, latitude, markType, name, imageURL, description);

                    }
                    // Raised once after the whole set is rebuilt, so listeners rebuild their fixed
                    // items in one pass.
                    onFixedMarkersLoad();
                }
            }
        }
    }

    /// <summary>
    /// Fixed markers go only into fixedMarkers, not makerDictionary, and raise no per-marker event.
    /// Add throws if the response repeats an id.
    /// </summary>
    void AddFixedMarker(int id, double longitude, double latitude, int type, string name, string imageURL, string description)
    {
        float x, z;
        float kf = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.PI / 180);
        x = (float)((longitude - DroneSettings.mapData.centerLongitude) * kf) * 364173.0f;
        z = (float)(latitude - DroneSettings.mapData.centerLatitude) * 364173.0f;

        Vector3 pos = new Vector3(x, DroneSettings.arAltitude, z);

        ARMarker marker = new ARMarker()
        {
            position = pos,
            longitude = longitude,
            latitude = latitude,
            type = type,
            id = id,
            placeName = name,
            imageURL = imageURL,
            description=description,
            sfsId = 0
        };
        fixedMarkers.Add(id, marker);
    }

    public IEnumerator DownloadData()
    {
        string url = DroneSettings.GetUrl("MarkersLoad", DroneSettings.pilotId + "&sfsRoomId=" + DroneSettings.roomID);
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();

            if (uwr.result == UnityWebRequest.Result.Success)
            {
                string jsonString = uwr.downloadHandler.text;

                Debug.Log("data" + jsonString);

                JSONObject jsonNode = new JSONObject(jsonString);

                // This response is checked on status, not success, and the value must equal 1.
                if (jsonNode["status"].n == 1f)
                {
                    // Only each entry's longitude and latitude reach AddMaker, which then takes
                    // the normal add path for this client.
                    for (int i = 0; i < jsonNode["info"].Count; i++)
                    {
                        string name = jsonNode["info"][i]["markerName"].str;
                        float latitude = jsonNode["info"][i]["markerLatitude"].n;
                        float longitude = jsonNode["info"][i]["markerLongitude"].n;
                        float altitude = jsonNode["info"][i]["markerAltitude"].n;


                        AddMaker(longitude, latitude);
                    }


                }



            }
        }
    }

    public void Load()
    {
        StartCoroutine(LoadMissionMarker());
    }

    public void RemoveAllmarkers()
    {
        // Listeners hear about every marker before the dictionaries are cleared. fixedMarkers
        // stays as it is, and nothing is sent to peers.
        foreach (ARMarker marker in makerDictionary.Values)
        {
            onRemoveMaker(marker.id);
        }

        // Resetting the counter makes the next added marker id 1 again.
        id = 0;

        makerDictionary.Clear();
        groundUnits.Clear();

    }

    public void UpdateGroundUnit(int sfsxId, int type, double longitude, double latitude)
    {
        if (DroneSettings.mapData != null)
        {
            float x, z;

            // With arPercent, offsets are centre minus coordinate times arXFactor and arYFactor,
            // so the sign is reversed compared with the degree-based branch below.
            if (DroneSettings.arPercent)
            {
                x = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.arXFactor);
                z = (float)((DroneSettings.mapData.centerLatitude - latitude) * DroneSettings.mapData.arYFactor);
            }
            else
            {
                float kf = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.PI / 180);
                x = (float)((longitude - DroneSettings.mapData.centerLongitude) * kf) * 364173.0f;
                z = (float)(latitude - DroneSettings.mapData.centerLatitude) * 364173.0f;
            }

            Vector3 pos = new Vector3(x, DroneSettings.arAltitude, z);

            // The same in-place update as OnDynamicMarkerUpdate, but at the fixed AR altitude.
            if (groundUnits.ContainsKey(sfsxId))
            {
                //update 

                ARMarker marker = groundUnits[sfsxId];
                marker.position = pos;

                marker.longitude = longitude;
                marker.latitude = latitude;
                marker.timeStamp = Time.time;

                onUpdateMakerGround(marker);
            }
            else
            {
                if (DroneSettings.isMainPilot)
                {
                    // Only the main pilot adds unknown units. A new unit becomes a ground unit
                    // only if its type is not TYPE_NORMAL.
                    AddMarker(pos, longitude, latitude, type, sfsxId);
                }
            }
        }
    }

    /// <summary>
    /// Reverses the projection, turning a world point into coordinates at the AR altitude. With
    /// arPercent off, pos.z = 364.173 gives latitude = centre + 0.001.
    /// </summary>
    public static void AddMarker(Vector3 pos)
    {
        if (instance == null)
            return;
        pos.y = DroneSettings.arAltitude;
        double longitude, latitude;
        if (DroneSettings.arPercent)
        {
            longitude = DroneSettings.mapData.centerLongitude - pos.x / DroneSettings.mapData.arXFactor;
            latitude = DroneSettings.mapData.centerLatitude - pos.z / DroneSettings.mapData.arYFactor;
        }
        else
        {
            latitude = pos.z / 364173.0f + DroneSettings.mapData.centerLatitude;
            longitude = pos.x / (364173.0f * Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.PI / 180)) + DroneSettings.mapData.centerLongitude;
        }
        instance.AddMarker(pos, longitude, latitude, TYPE_NORMAL, 0);
    }

    /// <summary>
    /// Projects coordinates forward to a world point at the AR altitude and adds it as a normal
    /// marker with sfsId 0.
    /// </summary>
    public static void AddMaker(double longitude, double latitude)
    {
        if (instance == null)
            return;

        float x, z;

        if (DroneSettings.arPercent)
        {
            x = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.arXFactor);
            z = (float)((DroneSettings.mapData.centerLatitude - latitude) * DroneSettings.mapData.arYFactor);
        }
        else
        {
            float kf = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.PI / 180);
            x = (float)((longitude - DroneSettings.mapData.centerLongitude) * kf) * 364173.0f;
            z = (float)(latitude - DroneSettings.mapData.centerLatitude) * 364173.0f;
        }

        Vector3 pos = new Vector3(x, DroneSettings.arAltitude, z);
        instance.AddMarker(pos, longitude, latitude, TYPE_NORMAL, 0);
    }

    /// <summary>
    /// Returns -1 when there is no manager, otherwise AddMarker's result. On a non-main pilot the
    /// counter does not move, so that result is the counter's current value, not an id for this
    /// request.
    /// </summary>
    public static int AddMaker(double longitude, double latitude, string makerName)
    {
        if (instance == null)
            return -1 ;

        float x, z;

        if (DroneSettings.arPercent)
        {
            x = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.arXFactor);
            z = (float)((DroneSettings.mapData.centerLatitude - latitude) * DroneSettings.mapData.arYFactor);
        }
        else
        { 
            float kf = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.PI / 180);
            x = (float)((longitude - DroneSettings.mapData.centerLongitude) * kf) * 364173.0f;
            z = (float)(latitude - DroneSettings.mapData.centerLatitude) * 364173.0f;
        }

        Vector3 pos = new Vector3(x, DroneSettings.arAltitude, z);
        return instance.AddMarker(pos, longitude, latitude, TYPE_NORMAL, 0 , makerName);
    }

    /// <summary>
    /// On the main pilot, the marker gets the next id, is stored, is announced locally first and
    /// then broadcast. Other clients send it as a request with id left at 0. Ground units take the
    /// SmartFox user name in place of the given name and get a timestamp so they can expire.
    /// </summary>
    int AddMarker(Vector3 pos , double longtiude , double latitude , int type , int sfsId,string makererName)
    {
        ARMarker marker = new ARMarker()
        {
            position = pos,
            longitude = longtiude,
            latitude = latitude,
            type = type,
            sfsId = sfsId,
            placeName=makererName
        };

        if (DroneSettings.isMainPilot)
        {
            id++;
            marker.id = id;
            makerDictionary.Add(id, marker);

            if (type != TYPE_NORMAL)
            {
                marker.placeName = SmartfoxManager.instance.GetUserName(sfsId); 
                marker.timeStamp = Time.time;
                groundUnits.Add(sfsId, marker);
            }

            onAddMaker(marker);
            SmartfoxManager.instance.sfsPublicMessages.SendAddARObject(marker);
        }
        else
        {
            SmartfoxManager.instance.sfsPublicMessages.SendAddRequest(marker);
        }

        Debug.Log("add marker " + marker.id + "  "+ marker.placeName);

        return id;
    }


    /// <summary>
    /// Always registers the marker as a ground unit, whatever its type, and keeps the given name.
    /// groundUnits.Add throws on a repeated sfsId, which the caller avoids by checking ContainsKey
    /// first.
    /// </summary>
    void AddDynamicMarker(Vector3 pos , double longtiude , double latitude , int type , int sfsId,string name)
    {
        //sfs id and user name
        ARMarker marker = new ARMarker()
        {
            position = pos,
            longitude = longtiude,
            latitude = latitude,
            type = type,
            sfsId = sfsId,
            placeName = name
        };

        if (DroneSettings.isMainPilot)
        {
            id++;
            marker.id = id;
            makerDictionary.Add(id, marker);

            marker.timeStamp = Time.time;
            groundUnits.Add(sfsId, marker);

            onAddMaker(marker);
            SmartfoxManager.instance.sfsPublicMessages.SendAddARObject(marker);
        }
        else
        {
            SmartfoxManager.instance.sfsPublicMessages.SendAddRequest(marker);
        }

    }

    /// <summary>
    /// Like the named overload, but returns nothing and starts from the pilot's own name, which
    /// ground units replace with the SmartFox user name.
    /// </summary>
    void AddMarker(Vector3 pos, double longtiude, double latitude, int type, int sfsId)
    {
        //sfs id and user name
        ARMarker marker = new ARMarker()
        {
            position = pos,
            longitude = longtiude,
            latitude = latitude,
            type = type,
            sfsId = sfsId,
             placeName= DroneSettings.pilotName
        };

        if (DroneSettings.isMainPilot)
        {
            id++;
            marker.id = id;
            makerDictionary.Add(id, marker);

            if (type != TYPE_NORMAL)
            {
                marker.placeName = SmartfoxManager.instance.GetUserName(sfsId);  
                marker.timeStamp = Time.time;
                groundUnits.Add(sfsId, marker);
            }

            onAddMaker(marker);
            SmartfoxManager.instance.sfsPublicMessages.SendAddARObject(marker);
        }
        else
        {
            SmartfoxManager.instance.sfsPublicMessages.SendAddRequest(marker);
        }

    }

    /// <summary>
    /// Applies an announced marker under its existing id. An id already present is skipped, so a
    /// repeated announcement adds nothing, and the local counter is not touched.
    /// </summary>
    public void AddMarkerRemote(ARMarker newMaker)
    {
        if (!makerDictionary.ContainsKey(newMaker.id))
        {
            makerDictionary.Add(newMaker.id, newMaker);

            //for remote user table player container
            if (newMaker.type != TYPE_NORMAL)
            {
                newMaker.timeStamp = Time.time;
                groundUnits.Add(newMaker.sfsId, newMaker);
            }
            onAddMaker(newMaker);
        }
    }

    /// <summary>
    /// Only the main pilot acts: it numbers the requested marker, stores it and broadcasts it. The
    /// marker is not put in groundUnits, whatever its type.
    /// </summary>
    public void AddMarkerRemoteRequest(ARMarker newMaker)
    {
        if (DroneSettings.isMainPilot)
        {
            id++;
            newMaker.id = id;
            makerDictionary.Add(id, newMaker);

            onAddMaker(newMaker);
            SmartfoxManager.instance.sfsPublicMessages.SendAddARObject(newMaker);
        }
    }

    /// <summary>
    /// Mirrors a removal locally without sending anything; an unknown id is ignored.
    /// </summary>
    public void RemoveMarkerRemote(int markerId)
    {
        if (makerDictionary.ContainsKey(markerId))
        {
            onRemoveMaker(markerId);

            if (makerDictionary[markerId].type != TYPE_NORMAL)
            {
                groundUnits.Remove(makerDictionary[markerId].sfsId);
            }

            makerDictionary.Remove(markerId);
        }
    }

    /// <summary>
    /// The main pilot removes the marker and broadcasts the removal. Other clients only send a
    /// removal request and leave their own dictionaries unchanged.
    /// </summary>
    public void RemoveMarker(int removeId)
    {
        if (makerDictionary.ContainsKey(removeId))
        {
            Debug.Log("remove marker " + removeId);

            if (DroneSettings.isMainPilot)
            {
                onRemoveMaker(removeId);

                if (makerDictionary[removeId].type != TYPE_NORMAL)
                {
                    groundUnits.Remove(makerDictionary[removeId].sfsId);
                }

                makerDictionary.Remove(removeId);

                SmartfoxManager.instance.sfsPublicMessages.SendRemoveARObject(removeId);
            }
            else
            {
                SmartfoxManager.instance.sfsPublicMessages.SendRemoveRequest(removeId);
            }
        }
    }

    public void ItemSelected(int id,bool isFixed)
    {
        if (MouseFuntionSelection.isRemoveMakerActive())
        {
            // In remove mode, only hand-placed markers in makerDictionary are removed; fixed
            // markers and ground units are ignored.
            if (!isFixed && makerDictionary.ContainsKey(id) && makerDictionary[id].type == TYPE_NORMAL)
                RemoveMarker(id);
        }
        else
        {
            // Otherwise the selection is shown locally first and then sent to peers.
            itemSelectedId = id;
            onMarkerSelected(id,isFixed);

            SmartfoxManager.instance.sfsPublicMessages.SendARMarkerSelected(itemSelectedId, isFixed);
        }
    }

    /// <summary>
    /// Applies a peer's selection locally only, so it is not sent out again.
    /// </summary>
    public void ItemSelectedRemote(int id,bool isFixed)
    {
        itemSelectedId = id;
        onMarkerSelected(id,isFixed);
    }
}
