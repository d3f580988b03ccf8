/*
 * The base component for map markers; DroneMarker extends it.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour
{
}
