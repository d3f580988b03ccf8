/*
 * Creates a colored map icon for each remote drone announced by DroneManager and keeps it by drone
 * id, with this object as parent for both icons and their trail dots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapDronePathManager : MonoBehaviour
{
    [SerializeField]
    GameObject droneIconPrefab;

	Dictionary<int,MapDronePath> drones=new Dictionary<int, MapDronePath>();

    // Use this for initialization
    void Start()
    {
        DroneManager.onDroneDataCreate += OnDroneDataCreate;
    }
    void OnDestroy()
    {
        DroneManager.onDroneDataCreate -= OnDroneDataCreate;
    }
    // Update is called once per frame
    void Update()
    {
        // An icon hides itself when its drone falls silent and so stops updating; it is shown
        // again here once a fresh position arrives.
        foreach (MapDronePath path in drones.Values)
            if (!path.gameObject.activeSelf && (Time.time - path.droneData.timeStamp) <= MapDronePath.DISAPPEAR_TIME)
                path.gameObject.SetActive(true);
    }

    public void OnDroneDataCreate(RemoteDroneData data)
    {
        Color color;

        // The first five drones get fixed colors in arrival order; later ones get a random color.
        switch (drones.Count)
        {
            case 0:
                color=new Color32(180+7,199+28,255,255);
                break;
            case 1:
                color=new Color32(235+3,177+3,255,255);
                break;
            case 2:
                color=new Color32(161+4,249+3,255,255);
                break;
            case 3:
                color=new Color32(239+3,255,129,255);
                break;
            case 4:
                color=new Color32(255,189+3,169+3,255);
                break;
            default:
                color=new Color(Random.Range(0,1.0f),Random.Range(0,1.0f),Random.Range(0,1.0f));
                break;
        }

        // Coloring the prefab before instantiating makes the copy start with that color; the same
        // color then goes to its trail dots.
        droneIconPrefab.GetComponent<Image>().color=color;

        var path=Instantiate(droneIconPrefab, this.transform, false).GetComponent<MapDronePath>();

        path.SetColor(color);

        path.droneData = data;
        path.dotParent=this.transform;

        // A drone id seen a second time makes Add throw.
        drones.Add(data.id,path);
    }
}
