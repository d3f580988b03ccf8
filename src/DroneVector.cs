/*
 * A serializable drone position sample with its time and timestamp text.
 */
using System;
using UnityEngine;

[Serializable]
public struct DroneVector
{
    public Vector3 pos;
    public float time;
    public string dateTime;
}
