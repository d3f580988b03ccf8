// A drone's marker on the control-room 2D map.
using UnityEngine;

public class DroneMarker : MonoBehaviour
{
}
