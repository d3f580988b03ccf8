/*
 * Holds mission state: rings collected, four shield values, AR object health and destroyed AR
 * object ids. Only the newest DroneMissionState listens to ARObject's static events, because each
 * constructor unsubscribes the previous instance before subscribing itself. Setting RingsCollected
 * raises a static event for listeners.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;

public class ARObjectState
{
    public bool isDestroyed = false;
    public int health = 100;
}
public class DroneMissionState
{
    /// <summary>
    /// Starting with an empty delegate lets the event be raised with no subscribers.
    /// </summary>
    public static event System.Action ringCountUpdated = delegate { };

    int ringsCollected;

    public int RingsCollected
    {
        get { return ringsCollected; }
        // Raises ringCountUpdated on every assignment, even when the value is unchanged.
        set
        {
            ringsCollected = value;
            ringCountUpdated();
        }
    }

    public float shieldFrontValue = 1f;
    public float shieldBackValue = 1f;
    public float shieldLeftValue = 1f;
    public float shieldRightValue = 1f;
    public Dictionary<int, int> arObjects = new Dictionary<int, int>();

    public ISFSArray drones = new SFSArray();


    /// <summary>
    /// Ids are appended in event order, and a repeated event adds the id again.
    /// </summary>
    public List<int> arObjectDestroyed = new List<int>();
    static DroneMissionState current;
    /// <summary>
    /// Listens to static ARObject events to record destroyed ids and the latest health of each
    /// object. Each new state replaces the last one, which stops listening.
    /// </summary>
    public DroneMissionState()
    {
        current?.Release();
        current = this;
        ARObject.OnDestroyed += OnARObjectDestroyed;
        ARObject.OnHealthUpdate += OnARObjectHealthUpdate;
    }

    void Release()
    {
        ARObject.OnDestroyed -= OnARObjectDestroyed;
        ARObject.OnHealthUpdate -= OnARObjectHealthUpdate;
    }

    void OnARObjectDestroyed(int arObjectID)
    {
        arObjectDestroyed.Add(arObjectID);
    }

    /// <summary>
    /// Keeps the latest health for each object id, adding the id on its first update and
    /// overwriting it afterwards.
    /// </summary>
    void OnARObjectHealthUpdate(ARObject arObject)
    {
        if (arObjects.Keys.Contains(arObject.objectID))
            arObjects[arObject.objectID] = arObject.health;
        else
            arObjects.Add(arObject.objectID, arObject.health);
    }

    public void AddDrone(int id, string droneName)
    {
        var droneData = new SFSObject();
        droneData.PutInt("id", id);
        droneData.PutUtfString("name", droneName);
    }
}
