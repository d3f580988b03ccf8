// A drone's mission path on the control-room 2D map.
using UnityEngine;

public class MapLine : MonoBehaviour
{
}
