/*
 * Shows a street address label for a clicked point in free flight pro mode. A click converts the
 * scene point's offset from the drone into latitude and longitude, and LoadAddress fetches the
 * address over HTTP, shows it locally and broadcasts it; addresses broadcast by others arrive
 * through OnRemoteAdress and only set the label. AddressLabel hides itself five seconds after each
 * SetLabel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AddressLabel: MonoBehaviour
{
    public TMPro.TMP_Text addressText;
    /// <summary>
    /// Time of the last SetLabel; Update hides the label once more than five seconds have passed
    /// since it.
    /// </summary>
    float timeStamp;
    public void  SetLabel(Vector3 pos, string str)
    {
        addressText.text = str;
        transform.localPosition = pos;
        timeStamp = Time.time;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        if(Time.time - timeStamp > 5)
        {
            this.gameObject.SetActive(false);
        }
    }
}

public class LocationAddress : MonoBehaviour
{
    public AddressLabel addressLabel;
    void Start()
    {
        if(GameStateManager.IsFreeFlightMode && ConfigLoader.IsPro) {
            PlaceARObject.onScreenClicked += OnScreenClicked;
            SmartfoxPublicMessages.OnScreenAddress +=OnRemoteAdress;


        }
    }

    private void OnDestroy()
    {
        // Unsubscribes only if the same mode check still passes, matching the condition Start used
        // to subscribe.
        if (GameStateManager.IsFreeFlightMode && ConfigLoader.IsPro)
        {
            PlaceARObject.onScreenClicked -= OnScreenClicked;
            SmartfoxPublicMessages.OnScreenAddress -= OnRemoteAdress;


        }

    }
    void OnScreenClicked(Vector3 screenPoint, Vector3 point3d)
    {
        // Clicks are ignored unless the location function is the active mouse selection.
        if (!MouseFuntionSelection.isLocationActive())
        {
            return;
        }
        Debug.Log("Address On screen clicked");
        Vector3 dPos = GameStateManager.instace.mainDrone.localPosition;
        float x = (point3d.x - dPos.x);        
        // The z offset from the drone divided by 364173 becomes degrees of latitude added to the
        // drone's; an offset of 364173 adds exactly one degree.
        double d_lat =  (point3d.z- dPos.z) / 364173f + SmartfoxManager.instance.current_latitude;
        // The x offset uses the same factor scaled by the cosine of the new latitude, so at 60
        // degrees one degree of longitude needs only half as large an offset.
        double d_lon = x / (364173.0* System.Math.Cos(d_lat * Mathf.Deg2Rad)) + SmartfoxManager.instance.current_longitude;
        StartCoroutine(LoadAddress(d_lon, d_lat, point3d, screenPoint));

    }


    void OnRemoteAdress(Vector3 pos, string addres)
    {
        addressLabel.SetLabel(pos, addres);
        Debug.Log("loading Address " + addres);
    }


    IEnumerator LoadAddress(double lon, double lat, Vector3 point3d, Vector3 screenPoint)
    {
        // Invariant culture keeps a dot as the decimal separator whatever the device locale.
        string url = DroneSettings.GetUrl("LocationAddress", "lat=" + lat.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&lng=" + lon.ToString(System.Globalization.CultureInfo.InvariantCulture));
        using(UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();
            if(uwr.isNetworkError || uwr.isHttpError) {
                Debug.Log("Error loading location Address");
            }
            else
            {
              
                JSONObject json = new JSONObject(uwr.downloadHandler.text);
                
                // Only a success value of exactly 1 shows and broadcasts the address; other
                // replies are dropped without a log.
                if(json["success"].n == 1)
                {
                    addressLabel.SetLabel(point3d, json["formatted_address"].str);
                    SmartfoxManager.instance.sfsPublicMessages.SendScreenAdress(point3d, json["formatted_address"].str);
                    Debug.Log("Address Debug\n angles:" + GameStateManager.instace.mainDrone.localEulerAngles.ToString() + "\n compass:" + 
                        SmartfoxManager.instance.current_yaw.ToString() + "\n compass correction:" + 
                        DroneSettings.magnetic_declination.ToString() + "\n tilt :" +
                        SmartfoxManager.instance.current_tilt.ToString() + "\n drone point:" +
                        GameStateManager.instace.mainDrone.localPosition.ToString() + "\n clickpoint:" +
                        point3d.ToString() + "\n screenPoint:" +
                        screenPoint.ToString() + "\n lat: " +
                        lat.ToString() + "\n lon: " +
                        lon.ToString() + "\n drone lat:" +
                        SmartfoxManager.instance.current_latitude.ToString() + "\n drone lon:" +
                        SmartfoxManager.instance.current_longitude.ToString() + "\n Address:" +
                        json["formatted_address"].str

                        ) ;

                }
                
            }
        }
    }


}
