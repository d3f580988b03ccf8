// Small shared helpers: numeric reads from SmartFox data, event-trigger entries, spherical placement.
using System;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class Util
{
    public static float GetFloatValue(ISFSObject sfso, string key)
    {
        return SmartfoxManager.getFloatValue(sfso, key);
    }

    public static float GetValueAtIndex(ISFSArray array, int index)
    {
        return SmartfoxManager.getFloatValue(array, index);
    }

    public static EventTrigger.Entry CreateEntry(EventTriggerType type, UnityAction action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(data => action());
        return entry;
    }

    // Yaw and pitch in degrees around the origin, at the given radius; yaw 0 pitch 0 is straight ahead.
    public static Vector3 GetSphericalToCartesian(float yaw, float radius, float pitch)
    {
        float y = yaw * MathF.PI / 180f;
        float p = pitch * MathF.PI / 180f;
        return new Vector3(radius * MathF.Cos(p) * MathF.Sin(y), radius * MathF.Sin(p), radius * MathF.Cos(p) * MathF.Cos(y));
    }
}
