/*
 * Draws the drone as an arrow on a radar. UpdateRotation turns the arrow from the screenAngle
 * event, and UpdatePosition maps a world x/z position onto the radar and picks a zoom level.
 * Update then eases the arrow 20% of the way to the mapped point each frame. OnToggleMap swaps
 * between the radar and an image map.
 */
using UnityEngine;
using SGCoreCs.Managers;

public class DroneMap : MonoBehaviour
{
    [SerializeField] private Transform droneArrow;

    /// <summary>
    /// Zoom factor, always 1 or a power of five; the radar edge sits at 20 times this value in
    /// world units.
    /// </summary>
    int radarScale = 1;

    [SerializeField] private GameObject radarMap;
    [SerializeField] private GameObject imageMap;

    [SerializeField] public RadarDisplay radarDiplay;
    public Vector3 position;
    public float yaw;
    float x;
    float y;

    // Use this for initialization
    void Start()
    {
        if (SmartfoxManager.instance != null)
        {
            SmartfoxManager.screenAngle += UpdateRotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        droneArrow.localPosition = Vector3.Lerp(droneArrow.localPosition, new Vector3(x, y, 0), .2f);
    }

    public void UpdateRotation(float x, float y, float z, int roomId)
    {
        droneArrow.localRotation = Quaternion.Euler(0, 0, -y);
    }

    public void UpdatePosition(Vector3 dronepos)
    { 
        Vector2 dronePositionPixels = new Vector2(dronepos.x, dronepos.z);

        // if drone is at the edge of the radar, then zoom out, if drone is close to center, zoom in
        if (dronePositionPixels.magnitude > radarScale * 20)
        {
            radarScale = radarScale * 5;
            radarDiplay.UpdateValues(radarScale);
        }
        else if (radarScale > 1 && dronePositionPixels.magnitude < (radarScale * 20 / 5))
        {
            radarScale = radarScale / 5;
            radarDiplay.UpdateValues(radarScale);
        }

       x = -dronepos.x * .1f / radarScale;
       y = dronepos.z * .1f / radarScale;
    }

    public void OnToggleMap(bool value)
    {
        if (value)
        {
            radarMap.SetActive(false);
            imageMap.SetActive(true);
        }
        else
        {
            radarMap.SetActive(true);
            imageMap.SetActive(false);
        }
    }
}
