/*
 * Switches between a 3D cockpit and a first-person cockpit, and reports headset wear to the
 * network room. Start picks the first cockpit from the startmode config and routes it through
 * CockpitChanged, the same handler the cockpit-change button event fires. OnDestroy removes the
 * three subscriptions made in Start. The static mode string is shared with
 * FirstPersonCockpitController, which sets it to 2 or 3.
 */
using Network;
using Sfs2X.Entities.Variables;
using UnityEngine;

public class DualCockpitController : MonoBehaviour
{
    [SerializeField]
    GameObject cockpit3D;
    [SerializeField]
    GameObject cockpitFirstPerson;
    [SerializeField]
    GameObject jsonMenu;
    float inputTimeStamp;

    public static string mode;

    void Start()
    {
        CockpitChangeButton.onCockpitChange += CockpitChanged;
        // Reset to 1 here; on a first-person start, CockpitChanged overwrites it through
        // UpdateMode.
        mode = "1";
        bool isCockpit3D = true;
        if (ConfigLoader.configData.HasField("startmode") && ConfigLoader.configData["startmode"].str == "fpv")
        {
            isCockpit3D = false;
        }
        CockpitChanged(isCockpit3D);
        CockpitChangeButton.isOn = isCockpit3D;

        if (!DroneSettings.isMainPilot)
        {
            jsonMenu.transform.localPosition = new Vector3(-0.34f, 0, 0);
        }

        OVRTemp.HMDMounted += HMDMounted;
        OVRTemp.HMDUnmounted += HMDUnmounted;
    }

    private void OnDestroy()
    {
        CockpitChangeButton.onCockpitChange -= CockpitChanged;
        OVRTemp.HMDMounted -= HMDMounted;
        OVRTemp.HMDUnmounted -= HMDUnmounted;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void CockpitChanged(bool isCockpit3D)
    {
        cockpit3D.SetActive(isCockpit3D);
        cockpitFirstPerson.SetActive(!isCockpit3D);

        // The avatar is only toggled once loading has finished; during loading it keeps its state.
        if (!GameStateManager.instace.IsLoading())
        {
            AvatarBase.Instance.gameObject.SetActive(isCockpit3D);
        }

        if (isCockpit3D)
        {
            DualCockpitController.mode = "1";
            SmartfoxManager.instance.SendTiltReset();
        }
        else
        {
            cockpitFirstPerson.GetComponent<FirstPersonCockpitController>().UpdateMode();
        }

        // Only in first-person modes (2 or 3) is the laser pointer matched to whether the JSON
        // menu is open.
        if(DualCockpitController.mode != "1")
        {
            XRManager.Instance.SetLaserPointer(JsonUI.Menu.menuEnabled);
        }
    }

    void HMDMounted()
    {
        if (DroneSettings.canControl)
        {
            // Only users who can control the drone publish the room variable headSet, true here
            // and false on unmount.
            RoomVariable newVariable = new SFSRoomVariable("headSet", true);
            NetworkManager.Instance.SendRoomVariable(newVariable);
        }
    }

    void HMDUnmounted()
    {
        if (DroneSettings.canControl)
        {
            RoomVariable newVariable = new SFSRoomVariable("headSet", false);
            NetworkManager.Instance.SendRoomVariable(newVariable);
        }
    }
}
