// A drone's mission path on the control-room 2D map: the points of its mission markers.
public class MapLine : UILineRenderer
{
}
