/*
 * Renders each RobotTelemetry status as text: the VR control state plus force and sensitivity for
 * each arm.
 */
using Network;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;

public class StatusDisplay : MonoBehaviour
{
    public TMP_Text statusText;
    void Start()
    {
        RobotTelemetry.onStatus += OnStatus;
    }
    private void OnDestroy()
    {
        RobotTelemetry.onStatus -= OnStatus;
    }
    private void OnStatus(ISFSObject sfso)
    {
       string vrControls = "";
       string left = "";
       string right = "";
    
       if(sfso.ContainsKey("vr_pause"))
       {
           // Only the exact string "True" reads as Paused; any other value shows Running, and a
           // missing key leaves the field blank.
           vrControls = sfso.GetUtfString("vr_pause") == "True" ? "Paused" : "Running";
       }

       if(sfso.ContainsKey("left"))
       {
           var lISFS = sfso.GetSFSObject("left");
           left += string.Format("Force: {0}N\n Sensitivity: {1}",lISFS.GetDouble("force"),lISFS.GetDouble("sensitivity"));
       }
       if(sfso.ContainsKey("right"))
       {
           var rISFS = sfso.GetSFSObject("right");
           right += string.Format("Force: {0}N\nSensitivity: {1}",rISFS.GetDouble("force"),rISFS.GetDouble("sensitivity"));
       }
       // Missing arm keys leave their sections empty; e.g. force 2.5 and sensitivity 0.8 on the
       // left arm show "Force: 2.5N".
       statusText.text = string.Format("VR Controls: {0}\nLeft Arm:\n{1}\nRight Arm:\n{2}",vrControls,left,right);

    }
}
