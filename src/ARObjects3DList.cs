/*
 * Spawns one labelled 3D marker per entry in a mission's markers array, placed relative to the map
 * center at the shared AR altitude.
 */
using UnityEngine;

public class ARObjects3DList : MonoBehaviour
{
    [SerializeField]
    GameObject arMakerPrefab;

    public void LoadMission(JSONObject missionData)
    {

        if (missionData["markers"].Count > 0)
        {

            for (int j = 0; j < missionData["markers"].Count; j++)
            {

                double latitude = 0;
                double longitude = 0;

                // Unparsable coordinates stay 0 and are projected like any other value.
                double.TryParse(missionData["markers"][j]["latitude"].str, out latitude);
                double.TryParse(missionData["markers"][j]["longitude"].str, out longitude);

                var name = missionData["markers"][j]["short_name"].str;

                var no = missionData["markers"][j]["sequence_number"].str;
                float xx;
                float yy;
                // With arPercent the offset is center minus marker, scaled by per-axis factors, so
                // its signs are opposite to the other branch; otherwise longitude is scaled by cos
                // of the center latitude. Example: center latitude 60, marker 0.002 east gives x =
                // 0.002 × 0.5 × 364173 ≈ 364.2.
                if (DroneSettings.arPercent)
                {
                     xx = (float)((DroneSettings.mapData.centerLongitude - longitude) * DroneSettings.mapData.arXFactor);
                     yy = (float)((DroneSettings.mapData.centerLatitude - latitude) * DroneSettings.mapData.arYFactor);
                }
                else
                {
                    var cos = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.Deg2Rad);
                    xx = (float)((longitude - DroneSettings.mapData.centerLongitude) * cos) * 364173;
                    yy = (float)(latitude - DroneSettings.mapData.centerLatitude) * 364173;
                }

                var markerPos = new Vector3(xx, DroneSettings.arAltitude, yy);

                var go = Instantiate(arMakerPrefab, transform);
                go.transform.localPosition = markerPos;

                var markerItem = go.GetComponent<ARMarker3DItem>();

                // The sequence number is enlarged with a rich-text size tag, and the short name
                // follows on the next line.
                markerItem.SetTitle("<size=200>" + no + "</size>\n" + name);
            }
        }
    }




}
