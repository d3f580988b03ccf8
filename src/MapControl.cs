/*
 * Draws the local drone on a UI map and keeps the map's overlays in step with the shared session.
 * SmartfoxManager events feed position and heading into fields that Update eases the arrow toward,
 * while mission or tour data from DroneSettings is laid out as icons under a root transform that
 * is rebuilt on each load. Every geographic point goes through the same mapping, (center minus
 * coordinate) times a per-axis factor, so icons, trail dots and the arrow share one coordinate
 * space. Tour selections, detail closes and map-view switches are applied locally and sent to the
 * server, and the matching remote events apply them without sending again. LocalVideoControl, in
 * the same file, cycles a VideoPlayer through a clip array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;

public class LocalVideoControl : MonoBehaviour
{
    public UnityEngine.Video.VideoPlayer videoPlayer;
    public UnityEngine.Video.VideoClip[] videoClips;
    private int currentClip=0;
    public static LocalVideoControl instace;

    public GameObject screenLeft;
    public GameObject screenRight;
    private void Awake()
    {
        // Static handle to the most recently awakened instance; a second instance overwrites it.
        instace = this;
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Advances to the next clip and wraps to the first after the last, so with three clips the
    /// index goes 0, 1, 2, 0; an empty array makes the indexer throw.
    /// </summary>
    private void ChangeVideo()
    {
        currentClip++;
        if(currentClip>=videoClips.Length)
        {
            currentClip = 0;
        }
        videoPlayer.clip = videoClips[currentClip];
    }

}

public class MapControl : MonoBehaviour {

	[SerializeField]
	RawImage mapImage;
    [SerializeField]
    GameObject displayObject;
	[SerializeField]
	RawImage displayImage;
	[SerializeField]
	Text displayText;
    [SerializeField]
    Text displayNumText;
    [SerializeField]
    Text displayHeaderText;
	[SerializeField]
    GameObject mapDotPrefab;
    [SerializeField]
    GameObject portalIconPrefab;
    [SerializeField]
    GameObject defenseIconPrefab;
    [SerializeField]
    GameObject diskIconPrefab;
    [SerializeField]
    GameObject ringIconPrefab;
    [SerializeField]
    RectTransform droneArrow;
	[SerializeField]
	Transform objectsParent;
	[SerializeField]
    GameObject tourismButtonPrefab;
	[SerializeField]
    Texture[] icons;

	[SerializeField]
	bool showPreviousFlightpath;

    [SerializeField]
    Sprite ringCollectedSprite;
    [SerializeField]
    Sprite diskCollectedSprite;
    [SerializeField]
    Sprite defenseDestroyedSprite;

	[SerializeField]
	GameObject takeoffIcon;
    [SerializeField]
    Transform objectsRoot;
	/// <summary>
	/// Target arrow position in map units, written by UpdateMap and read every frame by Update.
	/// </summary>
	float x=0, y=0;
    /// <summary>
    /// Position of the last trail dot; a new dot is dropped only once the drone is more than 10
    /// units away from it.
    /// </summary>
    float prevX = 0, prevY = 0;
	double prevLon = 0, prevLat = 0;

	/// <summary>
	/// Mission icons keyed by the object's id from the mode data, so collect and destroy events can
	/// swap their sprites; cleared on every Load.
	/// </summary>
	Dictionary<int, Image> arItemImages = new Dictionary<int, Image>();
	/// <summary>
	/// Tour buttons keyed by place id; DisplayPlaceDetail indexes it directly, so an id must be
	/// present before it is shown.
	/// </summary>
	Dictionary<int, MapTourishItem> mapObejcts = new Dictionary<int, MapTourishItem>();
    /// <summary>
    /// Id of the highlighted tour button, deselected when another is chosen; it starts at 1 and is
    /// skipped if no button has that id.
    /// </summary>
    int prevButtonSelected = 1;
    /// <summary>
    /// True shows the satellite texture with icons; false shows normalTexture with icons hidden.
    /// </summary>
    bool isMapNormal=true;
    public static MapControl instance;
    bool isInit;
    /// <summary>
    /// Raised with a place id whenever a tour item is chosen here or remotely; the empty default
    /// delegate lets it be invoked with no subscribers.
    /// </summary>
    public static event System.Action<int> mapTourItemSelect = delegate (int a) { };
	void Start () {
        instance = this;
        Load();
        // Handlers are wired only when a SmartfoxManager exists; without one the map just shows
        // the loaded data.
        if (SmartfoxManager.instance != null)
        {
            SmartfoxManager.screenAngle += UpdateRotation;
            SmartfoxManager.instance.updateMapPosition+=UpdateMap;
            SmartfoxManager.instance.mapTourismButtonClick += LoadDisplayRemote;
            SmartfoxManager.instance.onChangeMap += OnRemoteChangeMap;
            SmartfoxManager.instance.onPlaceDetailClose += OnRemotePlaceDetailClose;
            Collectable.OnCollect+=OnCollect;
            ARObject.OnDestroyed += DefenseDestroyed;
            GameStateManager.MapDataLoaded += MapLoaded;
            GameStateManager.MapImageLoaded += MapImageLoaded;
            MapSizeController.OnMaximized += MapMaximized;
        }
	}

    void OnDestroy()
    {
         // Detaches every handler added in Start so the static events stop calling into a
         // destroyed panel.
         SmartfoxManager.screenAngle-=UpdateRotation;
         if (SmartfoxManager.instance != null)
         {
            SmartfoxManager.instance.updateMapPosition-=UpdateMap;
            SmartfoxManager.instance.mapTourismButtonClick -= LoadDisplayRemote;
            SmartfoxManager.instance.onChangeMap -= OnRemoteChangeMap;
            SmartfoxManager.instance.onPlaceDetailClose -= OnRemotePlaceDetailClose;
         }
            Collectable.OnCollect-=OnCollect;
            ARObject.OnDestroyed -= DefenseDestroyed;
            GameStateManager.MapDataLoaded -= MapLoaded;
            GameStateManager.MapImageLoaded -= MapImageLoaded;
            MapSizeController.OnMaximized -= MapMaximized;
    }

    void MapImageLoaded()
    {
        mapImage.texture = DroneSettings.mapData.satiliteTexture;
    }

    void MapLoaded()
    {
        Load();
    }

	void Update()
	{
        // Moves the arrow 20% of the remaining gap each frame, so it eases in at a
        // frame-rate-dependent speed: a 100-unit gap shrinks to 80, then 64.
        droneArrow.anchoredPosition = Vector2.Lerp(droneArrow.anchoredPosition,new Vector2(x, y),0.2f);
	}

    public void UpdateRotation(float x, float y, float z, int roomId)
    {
        // Only the y angle is used and roomId is ignored; y = 0 gives a z rotation of 90 degrees
        // and y = 90 gives 0.
        droneArrow.localRotation=Quaternion.Euler(0, 0, 180 - (y + 90));   
    }

    public void UpdateMap(double longitude, double latttide, double altitude, int roomId)
    {
        // Positions from other rooms are ignored.
        if (roomId == DroneSettings.roomID)
        {
            // Center minus coordinate times factor: with center longitude 10.000, longitude 10.001
            // and a factor of -50000, x = (-0.001)(-50000) = 50.
            x = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.mapXFactor);
            y = (float)((DroneSettings.mapData.centerLatitude - latttide) * DroneSettings.mapData.mapYFactor);

            float dx = x - prevX;
            float dy = y - prevY;
            // Squared distance avoids a square root: moving from the last dot at (0,0) to (6,8) is
            // exactly 10 and drops nothing, while (9,8) gives 145 > 100 and drops a dot there.
            if ((dx*dx+dy*dy)> 10 * 10)
            {
                prevX = x;
                prevY = y;
                var dot = Instantiate(mapDotPrefab, objectsRoot, false);
                dot.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            }
        }
    }

    /// <summary>
    /// Same mapping as UpdateMap, but a long jump is filled with evenly spaced dots instead of a
    /// single one.
    /// </summary>
    public void UpdateMapInterPolate(double longitude, double latttide, double altitude, int roomId)
    {
        if (roomId == DroneSettings.roomID)
        {
            x = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.mapXFactor);
            y = (float)((DroneSettings.mapData.centerLatitude - latttide) * DroneSettings.mapData.mapYFactor);

            // The first update only seeds the previous position, so no dots are drawn from the
            // origin.
            if(!isInit)
            {
                isInit=true;
                prevX=x;
                prevY=y;
            }

            Vector2 endPos=new Vector2(x,y);

            float dx = x - prevX;
            float dy = y - prevY;

            Vector2 dVec=new Vector2(dx,dy);

            Vector2 startpos=new Vector2(prevX,prevY);

            float lp=0;

            float dMag=(startpos-endPos).magnitude;
            Debug.Log("Distance  "+dMag.ToString());
            // Moves of 10 units or less leave prevX and prevY unchanged, so they add up until the
            // total passes 10.
            if (dMag> 10)
            {
                // Dots every 10 units along the segment: for a 35-unit jump step is about 0.286,
                // giving dots at 10, 20 and 30 units; the next lp of 1.143 exits the loop, so the
                // end point itself gets no dot.
                float step=10.0f/dMag;
                Debug.Log("Distance  fac "+step.ToString());

                while(lp<1)
                {
                    lp+=step;
                    if(lp>1)
                    {
                        break;
                    }

                    var dot = Instantiate(mapDotPrefab, objectsRoot, false);
                    dot.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startpos,endPos,lp);
                }
               
                prevX = x;
                prevY = y;
                
            }
        }
    }

    /// <summary>
    /// Applies a selection received from the server; unlike LoadDisplay it does not send it again.
    /// </summary>
    public void LoadDisplayRemote(int id)
    {
        mapTourItemSelect(id);
        DisplayPlaceDetail(id);
    }

    /// <summary>
    /// Shows the detail panel for a tour place and moves the button highlight to it; the id must be
    /// a key of mapObejcts, since the indexer is used without a check.
    /// </summary>
    public void DisplayPlaceDetail(int id)
    {
        if(displayObject!=null)
        {
            displayObject.SetActive(true);
        }
        if(displayImage != null)
        {
            displayImage.gameObject.SetActive(true);
            displayImage.texture=mapObejcts[id].imageTexture;
            displayText.text=mapObejcts[id].description;
        }
        if(displayNumText!=null)
        {
            displayNumText.text=id.ToString();
        }
        if(displayHeaderText!=null)
        {
            displayHeaderText.text=mapObejcts[id].placeName;
        }
        // Deselect the previous button before selecting the new one; choosing the same id twice
        // deselects and then reselects it, so it ends selected.
        MapTourishItem prevItem;
        if(mapObejcts.TryGetValue(prevButtonSelected, out prevItem))
        {
            prevItem.ButtonSelected(false);
        }
        mapObejcts[id].ButtonSelected(true);
        prevButtonSelected=id;
    }

    /// <summary>
    /// Hides the panel on a remote close without sending anything back.
    /// </summary>
    public void OnRemotePlaceDetailClose()
    {
        if (displayObject != null)
        {
            displayObject.SetActive(false);
        }
    }

    /// <summary>
    /// Local close: hides the panel and tells other participants through SendPlaceDetailClose.
    /// </summary>
    public void CloseDiplayImage()
    {
        if (displayObject != null)
        {
            displayObject.SetActive(false);
        }
        SmartfoxManager.instance.SendPlaceDetailClose();
    }

	public void LoadDisplay(int id)
    {
        // Observers can view but not drive selection, so their clicks do nothing.
        if (DroneSettings.isObserver)
        {
            return;
        }
        mapTourItemSelect(id);
        DisplayPlaceDetail(id);
        SmartfoxManager.instance.SendTourismMapClick(id);
    }

    /// <summary>
    /// Rebuilds all overlays from DroneSettings; runs at Start and again whenever map data is
    /// reloaded.
    /// </summary>
    public void Load()
    {
        if (DroneSettings.mapData.satiliteTexture != null)
        {
            mapImage.texture = DroneSettings.mapData.satiliteTexture;
        }

        // Destroying the old root removes every icon, trail dot and button beneath it; Destroy
        // takes effect at frame end, so the new root exists alongside it until then.
        if (objectsRoot != null)
        {
            Destroy(objectsRoot.gameObject);
        }
        arItemImages.Clear();
        // The new root copies the parent's size with an identity transform so anchored positions
        // from the coordinate mapping land where the arrow's do.
        objectsRoot = new GameObject("Root").AddComponent<RectTransform>(); ;
        objectsRoot.SetParent(objectsParent);
        objectsRoot.localScale = Vector3.one;
        objectsRoot.GetComponent<RectTransform>().localPosition = Vector3.zero;
        objectsRoot.GetComponent<RectTransform>().localRotation = Quaternion.identity;
        objectsRoot.GetComponent<RectTransform>().sizeDelta = objectsParent.GetComponent<RectTransform>().sizeDelta;

        // TourismMode lays out tour buttons, FreeFlightMode and RobotMode get no objects, and every
        // other mode lays out mission icons.
        switch (GameStateManager.gameMode)
        {
			case GameStateManager.TourismMode:
			LoadTourismObjects();
			break;

			case GameStateManager.FreeFlightMode:
			break;
            case GameStateManager.RobotMode:
            break;

			default:
			LoadObjects();
			break;
        }
        objectsRoot.gameObject.AddComponent<DisableInteractionObserver>();
        
        // Replays the stored flight path asynchronously after the new root exists, so its dots
        // land under it.
        if (showPreviousFlightpath)
        {
            StartCoroutine(LoadMapPath());
        }
		LoadTakeoffIcon();
    }

	void LoadTakeoffIcon()
	{
        // Places the takeoff marker with the same mapping as the drone, when a marker prefab is
        // set.
        if (takeoffIcon != null)
        {
			var icon=Instantiate(takeoffIcon, objectsRoot, false);
			float x = (float)((DroneSettings.mapData.centerLongitude - DroneSettings.mapData.takeoffLongitude) * DroneSettings.mapData.mapXFactor);
			float y = (float)((DroneSettings.mapData.centerLatitude - DroneSettings.mapData.takeoffLatitude) * DroneSettings.mapData.mapYFactor);
			icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }

	}

    /// <summary>
    /// Creates one icon per mission object, choosing the prefab by objectID: 3 portal, 5 or 8
    /// defense, 6 disk, 7 ring; 0 and other values get none. Sprites reflect missionState, so a
    /// reload after progress shows collected and destroyed items.
    /// </summary>
    public void LoadObjects()
    {
        var nodes = DroneSettings.modeData["objects"];
        var missionState=GameStateManager.instace.droneMissionState;
        if(DebugText.instance!=null)
        {
            DebugText.instance.AddText("objects Loading");
        }
        for (int i = 0; i < nodes.Count; i++)
        {
            int type = (int)nodes[i]["objectID"].i;
            if(DebugText.instance!=null)
            {
                DebugText.instance.AddText("objectid:"+type.ToString());
            }
            if (type != 0)
            {
                double latitude = 0;
                double longitude = 0;
                double altitude = 0;
                double rotation = 0;
                // Missing or unparsable coordinates become 0, which still maps to a point on the
                // map.
                double.TryParse(nodes[i]["latitude"].str, out latitude);
                double.TryParse(nodes[i]["longitude"].str, out longitude);
                double.TryParse(nodes[i]["altitude"].str, out altitude);
                double.TryParse(nodes[i]["rotation"].str, out rotation);
                Debug.Log("lat "+latitude.ToString()+" lon"+longitude.ToString() + " alt"+altitude.ToString());
                GameObject icon = null;
                if (type == 3)
                {
                    icon=Instantiate(portalIconPrefab, objectsRoot, false);
                }
                else if (type == 5 || type == 8)
                {
                    icon = Instantiate(defenseIconPrefab, objectsRoot, false);
                    if (missionState.arObjectDestroyed.Contains((int)nodes[i]["id"].i))
                    {
                        icon.GetComponent<Image>().sprite = defenseDestroyedSprite;
                    }
                }
                else if (type == 6)
                {
                    icon = Instantiate(diskIconPrefab, objectsRoot, false);
                }
                else if (type == 7)
                {
                    icon = Instantiate(ringIconPrefab, objectsRoot, false);
                    int sequence=-1;
                    // TryParse writes 0 on failure, replacing the -1, so an unparsable sequence
                    // compares as 0.
                    int.TryParse(nodes[i]["sequence"].str,out sequence);
                    // Rings at or below the collected count show as collected: with RingsCollected
                    // = 2, sequences 1 and 2 are marked and 3 is not.
                    if (sequence <= missionState.RingsCollected)
                    {
                        icon.GetComponent<Image>().sprite = ringCollectedSprite;
                    }
                }
                
                if (icon != null)
                {
                    float x = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.mapXFactor);
                    float y = (float)((DroneSettings.mapData.centerLatitude - latitude) * DroneSettings.mapData.mapYFactor);
                    icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
                    // Keyed by the row's id; a repeated id makes Add throw and stops the rest of
                    // the loop.
                    arItemImages.Add((int)nodes[i]["id"].i,icon.GetComponent<Image>());
                }

                if(DebugText.instance!=null)
                {
                    DebugText.instance.AddText("loaded :"+type.ToString());
                }
            }
        }
    }

	/// <summary>
	/// Creates a clickable button per tour place, storing name, description and image for
	/// DisplayPlaceDetail, and records audienceCountDown from the mode data first.
	/// </summary>
	public void LoadTourismObjects() {
        DroneSettings.audienceCountDown = DroneSettings.modeData["audienceCountDown"].i;
        Debug.Log("audienceCountDown "+DroneSettings.audienceCountDown.ToString());
        var nodes = DroneSettings.modeData["objects"];

		if (nodes == null)
		{
			return;
		}
		// Only the tour dictionary is reset here; Load clears arItemImages.
		mapObejcts.Clear();
		for (int i = 0; i < nodes.Count; i++)
		{
			int type = (int)nodes[i]["objectID"].i;
			int id = (int)nodes[i]["id"].i;
			if (type != 0)
			{
				double latitude = 0;
				double longitude = 0;
				double altitude = 0;
				double rotation = 0;
				double.TryParse(nodes[i]["latitude"].str, out latitude);
				double.TryParse(nodes[i]["longitude"].str, out longitude);
				double.TryParse(nodes[i]["altitude"].str, out altitude);
				double.TryParse(nodes[i]["rotation"].str, out rotation);

				var PlaceName= nodes[i]["place_name"].str;

                var PlaceDescription= nodes[i]["place_description"].str;

                var PlaceImage= nodes[i]["place_image"].str;

				Debug.Log("lat "+latitude.ToString()+" lon"+longitude.ToString() + " alt"+altitude.ToString());
				GameObject buttonInstance = Instantiate(tourismButtonPrefab, objectsRoot, false);
    
                float x = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.mapXFactor);
                float y = (float)((DroneSettings.mapData.centerLatitude - latitude) * DroneSettings.mapData.mapYFactor);

                MapTourishItem mapItems=buttonInstance.GetComponent<MapTourishItem>();

                // Each button gets a random icon from the array, so icons can differ between
                // loads.
                mapItems.locationImage.texture=icons[Random.Range(0, icons.Length)];

                mapItems.Load(id.ToString(),PlaceImage);

                mapItems.description=PlaceDescription;

                mapItems.placeName=PlaceName;

                // A repeated place id makes Add throw.
                mapObejcts.Add(id,mapItems);

                // id is declared inside the loop, so each listener captures its own value rather
                // than the last one.
                mapItems.mapButton.onClick.AddListener(delegate { LoadDisplay(id); });

                buttonInstance.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
			}
		}
    }

    /// <summary>
    /// Replaces the map texture from a URL, keeping the current one if the request reports an
    /// error.
    /// </summary>
    IEnumerator LoadImageStatilite(string url)
    {
        WWW myWWW = new WWW(url);
        yield return myWWW;
        if(string.IsNullOrEmpty(myWWW.error))
        {
           mapImage.texture=myWWW.texture;
        }
    }

    /// <summary>
    /// Type 0 shows the disk sprite and any other type the ring sprite; the object id must be a key
    /// of arItemImages or the lookup throws.
    /// </summary>
    public void OnCollect(Collectable item)
    {
        if (item.type == 0)
        {
            if (arItemImages[item.objectId] != null)
            {
                arItemImages[item.objectId].sprite = diskCollectedSprite;
            }
        }
        else
        {
            if (arItemImages[item.objectId] != null)
            {
                arItemImages[item.objectId].sprite = ringCollectedSprite;
            }
        }
    }

	/// <summary>
	/// Shows the destroyed sprite for a defense icon; the id must be a key of arItemImages.
	/// </summary>
	public void DefenseDestroyed(int id)
    {
        if (arItemImages[id] != null)
        {
            arItemImages[id].sprite = defenseDestroyedSprite;
        }
	}

    /// <summary>
    /// Icons are drawn at half size while the map is maximized and at full size otherwise; trail
    /// dots and the takeoff marker keep their scale.
    /// </summary>
    private void MapMaximized(bool isMaximized)
    {
        Vector3 scale=Vector3.one;
        if(isMaximized)
        {
            scale=new Vector3(0.5f,0.5f,0.5f);
        }

        foreach(var item in arItemImages.Values)
        {
            item.transform.localScale=scale;
        }

        foreach(var item in mapObejcts.Values)
        {
            item.transform.localScale=scale;
        }
    }

    void OnRemoteChangeMap(ISFSObject sfso)
    {
        // mapid 1 selects the satellite view; any other value selects the alternative.
        isMapNormal = (sfso.GetInt("mapid") == 1 ? true : false);
        ChangeMapLocal();
    }

    /// <summary>
    /// Toggles the view, broadcasts the new mapid as a public message so others follow through
    /// OnRemoteChangeMap, then applies it here.
    /// </summary>
    public void ChangeMap()
    {
        if (DroneSettings.isObserver)
        {
            return;
        }
        SoundManager.instance.PlayButtonClick();
        isMapNormal = !isMapNormal;
        ISFSObject sfsObject=new SFSObject();
        sfsObject.PutInt("mapid", (isMapNormal == true ? 1 : 0));
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("changeMap", sfsObject));
        ChangeMapLocal();
    }

    /// <summary>
    /// A missing texture leaves the current one in place, but the icon root is still shown or
    /// hidden.
    /// </summary>
    void ChangeMapLocal()
    {
        if(isMapNormal)
        {
            if(DroneSettings.mapData.satiliteTexture!=null)
            {
                mapImage.texture=DroneSettings.mapData.satiliteTexture;
            }
            objectsRoot.gameObject.SetActive(true);
        }
        else
        {
            if (DroneSettings.mapData.normalTexture != null)
            {
                mapImage.texture = DroneSettings.mapData.normalTexture;
            }
            objectsRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fetches the stored path for this room, passcode and mission and feeds each point through
    /// UpdateMap with the current roomID so it passes the room check; dots follow the same 10-unit
    /// spacing and the arrow target ends at the last point.
    /// </summary>
    IEnumerator LoadMapPath()
    {
        string url = DroneSettings.GetUrl("FlightPath", DroneSettings.roomID.ToString() + "&code=" + DroneSettings.passcode.ToString() + "&missionId=" + DroneSettings.missionData.missionId.ToString()+"&levelId=1");
        WWW myWWW = new WWW(url);
        yield return myWWW;
        if (string.IsNullOrEmpty(myWWW.error))
        {
            JSONObject jsonData=new JSONObject(myWWW.text);
            // Only a success flag of 1 is handled; other responses and request errors draw
            // nothing.
            if((int)jsonData["success"].n==1)
            {
                Debug.Log("data count"+jsonData["data"].Count.ToString());
                for(int i=0;i<jsonData["data"].Count;i++)
                {
                    double longitude=0;
                    double latitude=0;
                    double.TryParse(jsonData["data"][i]["longitude"].str,out longitude);
                    double.TryParse(jsonData["data"][i]["latitude"].str, out latitude);
                    UpdateMap(longitude,latitude,0,DroneSettings.roomID);
                }
            }
        }
    }
}
