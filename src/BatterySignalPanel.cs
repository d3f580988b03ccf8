/*
 * A MonoBehaviour whose only method, Awake, is empty.
 */
using UnityEngine;

public class BatterySignalPanel : MonoBehaviour
{
    void Awake()
    {
        
    }
}
