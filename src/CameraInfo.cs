/*
 * Sets up a camera's map marker: InitMarker turns the icon to a heading and picks a flat or 360
 * sprite, while CameraInfo only holds the camera's JSON.
 */
using UnityEngine;

public class CameraMarker : MapMarker
{
    public TMPro.TMP_Text markerName;
    public TMPro.TMP_Text markerSN;
    public Transform iconTrans;
    public UnityEngine.UI.Button button;
    [SerializeField]
    private UnityEngine.UI.Image iconImage;
    [SerializeField]
    private Sprite icon360;
    [SerializeField]
    private Sprite icon2d;

    public void InitMarker(int angle, int type)
    {
        // Z rotation is 90 minus angle, so angle 0 gives 90 degrees, 90 gives 0 and 180 gives -90.
        iconTrans.localRotation = Quaternion.Euler(0, 0, 90 - angle);

        if(type == 0)
        {
            iconImage.sprite = icon2d;
        }
        else
        {
            iconImage.sprite = icon360;
        }
    }
}
public class CameraInfo
{
    public JSONObject data;
}
