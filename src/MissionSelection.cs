// The selected scan mission: its id, its server object and the selection event.
using System;
using Sfs2X.Entities.Data;

public static class MissionSelection
{
    public static int selectedMissionId;
    public static ISFSObject selectedObject;
    public static event Action<int, int> OnmissionSelect = (scanMode, missionId) => { };

    // A mission picked on another client reaches this one as "scanmissionsync" {scanMode, mId}.
    static MissionSelection()
    {
        SmartfoxPublicMessages.OnScanMissionSync += (scanMode, missionId) =>
        {
            selectedMissionId = missionId;
            OnmissionSelect(scanMode, missionId);
        };
    }
}
