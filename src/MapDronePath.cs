/*
 * Moves a remote drone's map icon from its last position toward its newest one, leaves colored
 * dots behind it and hides it when updates stop. MapDronePathManager sets droneData, dotParent and
 * the dot color, and Update reads the timestamp, positions and angle from droneData every frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// map icon of a remote drone that leaves a dotted path.
/// </summary>
public class MapDronePath : MonoBehaviour
{
	/// <summary>
	/// Seconds without a fresh timestamp before the icon is hidden.
	/// </summary>
	public const float DISAPPEAR_TIME = 7f;

	/// <summary>
    /// rectTransform of the drone icon.
    /// </summary>
    RectTransform rectTrans;

	/// <summary>
    /// prefab of a path dot.
    /// </summary>
    public GameObject pathDot;

	/// <summary>
    /// data of remote drone.
    /// </summary>
    [HideInInspector]
    public RemoteDroneData droneData;

	[HideInInspector]
    public Transform dotParent;

	[HideInInspector]
    public Color color;

	GameObject pathDotLocal;

	float mapXFactor = 1;
	float mapYFactor = 1;

	float prevX = 0, prevY = 0;

	float x=0, y = 0;

	/// <summary>
    /// use for initialization.
    /// </summary>

	void Start ()
	{
        	rectTrans = GetComponent<RectTransform>();
        
		MapData mapData=DroneSettings.mapData;
		mapXFactor=(float)(-(MapData.mapImageWidth/(mapData.bottomRightLongitude - mapData.topLeftLongitude)));
        	mapYFactor=(float)(MapData.mapImageHeight/(mapData.bottomRightLatitude - mapData.topLeftLatitude));

	}

	public void SetColor(Color color)
	{
		// A colored copy of the dot prefab becomes the template for every later dot, so each
		// drone's trail keeps its own color.
		pathDotLocal=Instantiate(pathDot);
		pathDotLocal.GetComponent<Image>().color=color;
	}

	void Update()
	{
	   	 if ((Time.time - droneData.timeStamp) > DISAPPEAR_TIME)
		 {
			gameObject.SetActive(false);
		 }
	  	 // Lerp clamps its factor to 1, so the icon reaches the target one second after the
	  	 // timestamp and then stays there.
	  	 rectTrans.anchoredPosition = Vector2.Lerp(droneData.StartMapPos, droneData.TargetMapPos, (Time.time - droneData.timeStamp));

		 x=rectTrans.anchoredPosition.x;
		 y=rectTrans.anchoredPosition.y;

		 float dx = x - prevX;
		 float dy = y - prevY;

		 // A squared distance of 200 means a dot roughly every 14.1 units.
		 if((dx*dx+dy*dy)>200)
		 {
		 	prevX = x;
            		prevY = y;
			if(pathDotLocal!=null)
			{
				var dot = Instantiate(pathDotLocal, dotParent, false);
                		dot.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
			}
		 }

    		rectTrans.localRotation = Quaternion.Euler(0, 0, 180 - (droneData.TargetRotAngle + 90));
	}
}
