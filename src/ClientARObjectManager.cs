/*
 * Places the mission's AR objects under arParent and tracks ring and defence progress. Load clears
 * the previous set, places each known object type at its projected position and heading, and
 * restores destroyed defences and collected rings from the drone mission state. After take-off,
 * Update collects the next ring once the camera comes within passDistance. ARObject's static event
 * counts live defence kills.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClientARObjectManager : MonoBehaviour
{
    public static ClientARObjectManager instance;

    public Transform arParent;
    public GameObject portalPrefab;
    public GameObject defencePrefab;
    public GameObject diskPrefab;
    public GameObject ringPrefab;
    public float passDistance = 30f;

    public float flareLoadingTime = 5f;
    public float missileLoadingTime = 5f;
    public int missileSalvo = 4;
    public int flareSalvo = 4;

    public int totalRingCount;
    public int totalDiskCount;
    public int totalDefenceCount;
    public int defenceObjectsDestroyed;

    readonly List<GameObject> objects = new List<GameObject>();
    readonly List<Collectable> rings = new List<Collectable>();

    void Awake()
    {
        instance = this;
        ARObject.OnDestroyed += OnDefenceDestroyed;
    }

    /// <summary>
    /// Removing the handler keeps the static event from calling into a destroyed manager.
    /// </summary>
    void OnDestroy()
    {
        ARObject.OnDestroyed -= OnDefenceDestroyed;
    }

    public void Load()
    {
        // Objects from an earlier Load are destroyed first, so reloading does not duplicate them.
        foreach (GameObject go in objects)
            Destroy(go);
        objects.Clear();
        rings.Clear();
        totalRingCount = totalDiskCount = totalDefenceCount = defenceObjectsDestroyed = 0;

        JSONObject nodes = DroneSettings.missionData?.objects;
        if (nodes == null)
            return;
        DroneMissionState state = GameStateManager.instace.droneMissionState;
        for (int i = 0; i < nodes.Count; i++)
        {
            int type = (int)nodes[i]["objectID"].i;
            GameObject prefab = PrefabFor(type);
            // Types other than 3, 5, 6, 7 and 8 are skipped; portals of type 3 are placed but
            // counted nowhere.
            if (prefab == null)
                continue;
            GameObject go = Instantiate(prefab, arParent);
            go.transform.localPosition = ToLocal(nodes[i]);
            double.TryParse(nodes[i]["rotation"].str, out double rotation);
            go.transform.localRotation = Quaternion.Euler(0, (float)rotation, 0);
            objects.Add(go);
            int id = (int)nodes[i]["id"].i;
            if (type == 5 || type == 8)
            {
                go.GetComponent<ARObject>().objectID = id;
                totalDefenceCount++;
                // Defences already destroyed in this mission start hidden and already counted.
                if (state.arObjectDestroyed.Contains(id))
                {
                    defenceObjectsDestroyed++;
                    go.SetActive(false);
                }
            }
            else if (type == 6 || type == 7)
            {
                Collectable item = go.GetComponent<Collectable>();
                item.objectId = id;
                item.type = type == 6 ? 0 : 1;
                if (type == 6)
                {
                    totalDiskCount++;
                    // Disks are counted but not kept in the rings list.
                    continue;
                }
                int.TryParse(nodes[i]["sequence"].str, out item.sequence);
                // Example: with sequences 1, 2, 3 and RingsCollected 2, rings 1 and 2 load as
                // collected.
                if (item.sequence <= state.RingsCollected)
                    item.CollecRemote();
                rings.Add(item);
            }
        }
        // Sorting by sequence makes an index into rings follow the flight order that GetRing and
        // Update rely on.
        rings.Sort((a, b) => a.sequence.CompareTo(b.sequence));
        totalRingCount = rings.Count;
    }

    public Collectable GetRing(int index)
    {
        if (index < 0 || index >= rings.Count)
            return null;
        return rings[index];
    }

    void Update()
    {
        if (CockpitLoader.instance == null || SmartfoxManager.instance == null || !SmartfoxManager.instance.isTakeOff)
            return;
        // The next ring sits at the collected count: with two collected, index 2 is the third in
        // sequence.
        Collectable next = GetRing(GameStateManager.instace.droneMissionState.RingsCollected);
        if (next == null || next.isCollected)
            return;
        Vector3 drone = CockpitLoader.instance.virtualCamera.transform.position;
        if (Vector3.Distance(drone, next.transform.position) < passDistance)
            next.Collect();
    }

    GameObject PrefabFor(int type)
    {
        switch (type)
        {
            case 3: return portalPrefab;
            case 5:
            case 8: return defencePrefab;
            case 6: return diskPrefab;
            case 7: return ringPrefab;
            default: return null;
        }
    }

    static Vector3 ToLocal(JSONObject node)
    {
        double.TryParse(node["latitude"].str, out double lat);
        double.TryParse(node["longitude"].str, out double lon);
        double.TryParse(node["altitude"].str, out double alt);
        MapData map = DroneSettings.mapData;
        // Longitude offsets shrink by the cosine of the centre latitude: at 60° a 0.001° east
        // offset gives x ≈ 0.001 × 0.5 × 364173 ≈ 182, while altitude is used as y unchanged.
        float cos = Mathf.Cos((float)map.centerLatitude * Mathf.Deg2Rad);
        float x = (float)((lon - map.centerLongitude) * cos) * 364173f;
        float z = (float)(lat - map.centerLatitude) * 364173f;
        return new Vector3(x, (float)alt, z);
    }

    void OnDefenceDestroyed(int id)
    {
        // Adds to the count restored in Load, so the total covers both earlier and live
        // destructions.
        defenceObjectsDestroyed++;
    }
}
