/*
 * Holds a static instance set in Awake that DroneMarker3D reads each frame for the drone camera.
 * Whenever the selected mission changes it replaces the spawned marker list: the old list is
 * destroyed, and a new one is built only when a drone is selected (id not -1) and that drone has
 * mission data.
 */
using UnityEngine;

public class ARSystem : MonoBehaviour
{

    public static ARSystem instance;
    [SerializeField]
    GameObject ARObjects3DListPrefab;

    [SerializeField]
    GameObject droneMaker3Dprefab;

    [SerializeField]
    Transform markersParentTrans;

    ARObjects3DList objects3DList;

    public Transform droneCameraTranform;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        ControlRoomManager.OnSelectedMissionUpdate += SelectedMissionUpdate;
    }

    void OnDestroy()
    {

        ControlRoomManager.OnSelectedMissionUpdate -= SelectedMissionUpdate;
    }


    void SelectedMissionUpdate()
    {
        if (objects3DList != null)
        {

            Destroy(objects3DList.gameObject);
        }


        if (ControlRoomManager.selectedDrone != -1)
        {
            var missionData = ControlRoomManager.instance.Drones[ControlRoomManager.selectedDrone].missionData;
            if (missionData != null)
            {

                var go = Instantiate(ARObjects3DListPrefab, transform);

                objects3DList = go.GetComponent<ARObjects3DList>();

                objects3DList.LoadMission(missionData);

            }


        }
    }


    /// <summary>
    /// Each call spawns a new marker under markersParentTrans; the caller keeps the returned
    /// component.
    /// </summary>
    public DroneMarker3D AddDroneMareker3D()
    {
        return Instantiate(droneMaker3Dprefab, markersParentTrans).GetComponent<DroneMarker3D>();
    }
}
