/*
 * Data holder for one map: its JSON, satellite and normal textures, and geographic coordinates for
 * the center, corners and takeoff point. It also stores scale factors for AR and map placement.
 * The map scale factors default to 1.
 */
using UnityEngine;

public class MapData
{
    public JSONObject mapJsonData;
    public Texture satiliteTexture;
    public Texture normalTexture;
    public double centerLongitude;
    public double centerLatitude;
    public double arXFactor;
    public double arYFactor;

    public double topLeftLongitude;
    public double topLeftLatitude;

    public double topRightLongitude;
    public double topRightLatitude;

    public double bottomRightLongitude;
    public double bottomRightLatitude;

    public double takeoffLatitude;
    public double takeoffLongitude;

    public double mapXFactor = 1;
    public double mapYFactor = 1;

    /// <summary>
    /// Static, so every MapData shares a single 1280 by 720 map image size.
    /// </summary>
    public static double mapImageWidth = 1280;
    public static double mapImageHeight = 720;
}
