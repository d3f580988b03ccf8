/*
 * Drives a panel that shows one step of a scan mission and lets users view or adjust its value,
 * sharing that value with the room. OpenScanSteps fills the panel from a JSON list of steps and
 * picks a display mode from the step's sub_key. Numeric steps with a unit get up and down buttons
 * that repeat while held. Releasing a button or picking a dropdown entry sends
 * "mission_step_value", and ReceiveValue displays incoming values by the same sub_key. Next and
 * previous only send request messages. Confirm and close hide the panel and report the current
 * step id to the callbacks supplied on open.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Mapbox.Json;
using Mapbox.Examples;
using Sfs2X;
using Sfs2X.Requests.Mmo;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using Network;
using UnityEngine.EventSystems;

public class ScanSteps : MonoBehaviour {

    [SerializeField]
    GameObject closeButton;
    [SerializeField]
    GameObject confirmButton;
    [SerializeField]
    GameObject nextButton;
    [SerializeField]
    GameObject prevButton;

    [SerializeField]
    TMP_Text headerText;
    [SerializeField]
    TMP_Text scanCountText;
    [SerializeField]
    TMP_Text stepNameText;
    [SerializeField]
    TMP_Text descriptionText;
    [SerializeField]
    TMP_Text valueText;

    [SerializeField]
    GameObject upButton;
    [SerializeField]
    GameObject downButton;

    [SerializeField]
    GameObject nextStepObject;
    [SerializeField]
    TMP_Text nextStepText;
    [SerializeField]
    GameObject previousStepObject;
    [SerializeField]
    TMP_Text previousStepText;
    [SerializeField]
    TMP_Dropdown dropdown;

    /// <summary>
    /// Supplied by OpenScanSteps, then invoked with currentStepId when the panel is confirmed or
    /// closed.
    /// </summary>
    Action<int> confirmCallback;
    Action<int> closeCallback;
    /// <summary>
    /// The current step's sub_key. It picks the display mode in both OpenScanSteps and
    /// ReceiveValue.
    /// </summary>
    string stepCommand;
    /// <summary>
    /// The one integer shared over the network. stepValue2 is only filled from messages carrying
    /// "val2" and is shown as the target compass.
    /// </summary>
    int stepValue;
    int stepValue2;
    /// <summary>
    /// Unit suffix from IsIntValueUnit; a non-empty value marks the step as editable with the up
    /// and down buttons.
    /// </summary>
    string stepValueUnit;
    bool isEditValue = false;
    bool isUpHold = false;
    bool isDownHold = false;
    /// <summary>
    /// Time of the last automatic step, shared by the up and down buttons so each repeat is at
    /// least 0.2 s apart.
    /// </summary>
    float increamentTimeStamp;
    int currentStepId;
    /// <summary>
    /// Set only by user interaction, so OnDropDownUpdate can tell user picks from value changes
    /// made in code.
    /// </summary>
    bool isDropDownClicked = false;
    // Start is called before the first frame update
    void Start() {
        closeButton.GetComponent<Button>().onClick.AddListener(CloseClicked);
        confirmButton.GetComponent<Button>().onClick.AddListener(ConfirmClicked);

        nextButton.GetComponent<Button>().onClick.AddListener(OnNextClick);
        prevButton.GetComponent<Button>().onClick.AddListener(OnPrevClick);

        // EventTriggers added at runtime report press and release separately, which a Button click
        // can't, so holding can repeat.
        var upTrigger = upButton.AddComponent<EventTrigger>();
        upTrigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerDown, OnUpHold));
        upTrigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerUp, OnUpRelease));

        var downTrigger = downButton.AddComponent<EventTrigger>();
        downTrigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerDown, OnDownHold));
        downTrigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerUp, OnDownRelease));
        // Removed again in OnDestroy so a destroyed panel stops receiving values.
        NetworkManager.Instance.AddMessageListener("mission_step_value", ReceiveValue);

        var dropdownTrigger = dropdown.gameObject.AddComponent<EventTrigger>();
        // PointerDown and Submit mark real user input. Setting dropdown.value in
        // UpdateCameraExposure also fires onValueChanged, but without the flag that change isn't
        // sent back, so received values aren't re-broadcast.
        dropdownTrigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerDown, OnDropDownClicked));
        dropdownTrigger.triggers.Add(Util.CreateEntry(EventTriggerType.Submit, OnDropDownClicked));
        dropdown.onValueChanged.AddListener(OnDropDownUpdate);
    }

    private void OnDestroy ( ) {
        NetworkManager.Instance.RemoveMessageListener("mission_step_value", ReceiveValue);
    }
    void OnUpHold() {
        isUpHold = true;
    }

    /// <summary>
    /// The value is sent once on release, so a long hold broadcasts only its final result.
    /// </summary>
    void OnUpRelease() {
        isUpHold = false;
        SendValue();
    }

    void OnDownHold() {
        isDownHold = true;
    }

    void OnDownRelease() {
        isDownHold = false;
        SendValue();
    }

    /// <summary>
    /// When "val2" is absent, stepValue2 keeps its previous value. For example, a message with val
    /// 30 on a ROTATE_POINT step shows "Angle Change 30 deg" with the old target compass.
    /// </summary>
    void ReceiveValue(BaseEvent evt) {
        ISFSObject data = (SFSObject) evt.Params["data"];
        stepValue = data.GetInt("val");
        if(data.ContainsKey("val2")) {
            stepValue2 = data.GetInt("val2");
        }
        if(stepCommand == "CAMERA_EXPOSURE") {
            UpdateCameraExposure();
        }
        else if(stepCommand == "POSITION" || stepCommand == "WAYPOINT") {
            UpdateDistance();
        }
        else if(stepCommand == "ROTATE_POINT" || stepCommand == "ROTATE_TO_REF_POINT") {
            UpdateRotation();
        }
        else if(stepCommand == "CAMERA_SCAN_DIRECTION") {
            UpdateCameraDirection();
        }
        else {
            UpdteValue();
        }
    }
    /// <summary>
    /// Only "val" is sent; stepValue2 is never shared from here.
    /// </summary>
    void SendValue() {
        ISFSObject data = new SFSObject();
        data.PutInt("val", stepValue);
        NetworkManager.Instance.SendPublicMessage("mission_step_value", data);
    }
    void UpdteValue () {
        valueText.text = stepValue.ToString() + stepValueUnit;
    }
    /// <summary>
    /// While a button is held, the value moves by 1 each time 0.2 s has passed since the last step.
    /// The first step comes on the first frame if the last stamp is already older than 0.2 s.
    /// Holding for one second changes the value by about 5.
    /// </summary>
    void Update() {
        if(isEditValue) {
            if(isUpHold && Time.time - increamentTimeStamp > (0.2f)) {
                stepValue++;
                UpdteValue();
                increamentTimeStamp = Time.time;
            }
            if(isDownHold && Time.time - increamentTimeStamp > (0.2f)) {
                stepValue--;
                UpdteValue();
                increamentTimeStamp = Time.time;
            }
        }
    }
    public void OnDropDownClicked() {
        isDropDownClicked = true;
    }

    public void OnDropDownUpdate(int val) {
        if(isDropDownClicked) {
            isDropDownClicked = false;
            stepValue = val;
            SendValue();
        }
        
    }
    void UpdateDistance () {
        valueText.text = "Dist " + stepValue.ToString() + " ft";
    }
    void UpdateRotation () {
        valueText.text = "Angle Change " + stepValue.ToString() + " deg\nTarget Compass " + stepValue2.ToString() + " deg";
    }
    /// <summary>
    /// Indices at or beyond the exposure list length are ignored, so the dropdown keeps its
    /// previous choice.
    /// </summary>
    void UpdateCameraExposure () {
        if(stepValue < ScanSettings.cameraExposure.Length) {
            dropdown.value = stepValue;
        }
    }
    /// <summary>
    /// An out-of-range index shows an empty value rather than a stale direction.
    /// </summary>
    void UpdateCameraDirection () {
        if(stepValue < ScanSettings.cameraDirection.Length) {
            valueText.text = ScanSettings.cameraDirection[stepValue];
        }
        else {
            valueText.text = "";
        }
    }
    /// <summary>
    /// index is zero-based, so index 2 of 5 steps shows "STEP 3/5". The editing state and buttons
    /// are reset before any check. A stepId of -1 accepts any step. Otherwise a mismatched id shows
    /// "InValid" and returns, leaving the description and navigation from the last open.
    /// </summary>
    public void OpenScanSteps(int stepId, string groupName, int index, JSONObject steps, Action<int> confirm, Action<int> closed) {
        headerText.text = groupName;
        scanCountText.text = "STEP " + (index + 1).ToString() + "/" + steps.Count.ToString();
        stepCommand = steps[index]["sub_key"].str; 
        stepNameText.text = stepCommand;
        stepValueUnit = IsIntValueUnit(stepCommand);
        currentStepId = (int) steps[index]["id"].n;
        
        valueText.text = "";
        isEditValue = false;
        upButton.SetActive(false);
        downButton.SetActive(false);
        confirmCallback = confirm;
        closeCallback = closed;
        gameObject.SetActive(true);
        dropdown.gameObject.SetActive(false);
        Debug.Log("step key " + stepCommand);
        if(stepId != -1 && currentStepId != stepId) {
            stepNameText.text = "InValid";
            return;
        }
        
        // Looks the category id up as a string in ExtraSettings.categoryData["info"]; when no
        // entry matches, the value text stays empty.
        if(stepCommand == "CATEGORY") {
            Debug.Log("step Category " );
            if(ExtraSettings.categoryData != null) {
                stepValue = (int) steps[index]["sub_value"].n;
                string id = stepValue.ToString();
                for(int i = 0; i < ExtraSettings.categoryData["info"].Count; i++) {
                    if(id == ExtraSettings.categoryData["info"][i]["id"].str) {
                        valueText.text = ExtraSettings.categoryData["info"][i]["catName"].str;
                        break;
                    }
                }
            }
            
        }
        else if(stepCommand == "CAMERA_EXPOSURE") {
            dropdown.gameObject.SetActive(true);
            Debug.Log("step camera ev " );
            stepValue = (int) steps[index]["sub_value"].n;
            UpdateCameraExposure();
        }
        else if(stepCommand == "CAMERA_SCAN_DIRECTION") {
            Debug.Log("step camera diretion " );
            stepValue = (int) steps[index]["sub_value"].n;
            UpdateCameraDirection();
        }
        else if(stepCommand == "POSITION" || stepCommand == "WAYPOINT") {
            UpdateDistance();
        }
        else if(stepCommand == "ROTATE_POINT" || stepCommand == "ROTATE_TO_REF_POINT") {
            UpdateRotation();
        }
        else if(stepValueUnit != "") {
            stepValue = (int) steps[index]["sub_value"].n;
            UpdteValue();
            isEditValue = true;
            upButton.SetActive(true);
            downButton.SetActive(true);
        }
        else if(IsDisableValue(stepCommand)) {
            valueText.text = "";
        }
        else {
            valueText.text = steps[index]["sub_value"].ToString();
        }
        descriptionText.text = steps[index]["sub_description"].str;
        // Both navigation buttons are hidden first and then shown only when a neighbouring step
        // exists.
        nextButton.SetActive(false);
        prevButton.SetActive(false);
        if(index + 1 < steps.Count) {
            nextStepObject.SetActive(true);
            nextStepText.text = steps[index+1]["sub_key"].str;
            nextButton.SetActive(true);
        }
        else {
            nextStepObject.SetActive(false);
        }
        if(index == 0) {
            previousStepObject.SetActive(false);
        }
        else {
            previousStepObject.SetActive(true);
            previousStepText.text = steps[index-1]["sub_key"].str;
            prevButton.SetActive(true);
        }

    }
    /// <summary>
    /// Hides the panel before the callback so the callback can reopen it with OpenScanSteps.
    /// </summary>
    public void ConfirmClicked() {
        gameObject.SetActive(false);
        confirmCallback(currentStepId);
    }

    public void CloseClicked() {
        gameObject.SetActive(false);
        closeCallback(currentStepId);
    }

    /// <summary>
    /// Lists steps whose value is not shown as text. OpenScanSteps already handles four of these
    /// keys in earlier branches.
    /// </summary>
    public static bool IsDisableValue(string val) {
        switch(val) {
            case "GROUP_END":
                return true;
            case "ROTATE_TO_REF_POINT":
                return true;
            case "ROTATE_POINT":
                return true;
            case "POSITION":
                return true;
            case "WAYPOINT":
                return true;
            case "SET_REFERENCE_GIMBAL":
                return true;
            default:
                return false;
        }
        
    }
    /// <summary>
    /// Returns a unit suffix with a leading space, or "" for steps that aren't editable numbers;
    /// for example, "ALT" with value 120 displays "120 ft".
    /// </summary>
    public static string IsIntValueUnit(string val) {
        switch(val) {
            case "VSPEED":
                return " %";
            case "RSPEED":
                return " %";
            case "FSPEED":
                return " %";
            case "SAFE_ALT":
                return " ft";
            case "MAX_ALT":
                return " ft";
            case "MIN_ALT":
                return " ft";
            case "ALT":
                return " ft";
            case "UP_ALT":
                return " ft";
            case "DOWN_ALT":
                return " ft";
            case "TILT":
                return " deg";
            case "RAD":
                return " ft";
            case "ROTATE_DEG":
                return " deg";
            case "ANGULAR_RATE":
                return " deg";
            case "MAX_SCAN_ROTATION":
                return " deg";
            case "PHOTO_FREQ_DEG":
                return " deg";
            case "END_PAN_ANGLE":
                return " deg";
            case "START_PAN_ANGLE":
                return " deg";
            case "END_TILT_ANGLE":
                return " deg";
            case "START_TILT_ANGLE":
                return " deg";
            default:
                return "";
        }
    }

    /// <summary>
    /// Only sends the request and hides the button to prevent repeats; it shows again when
    /// OpenScanSteps runs with a following step.
    /// </summary>
    public void OnNextClick() {
        NetworkManager.Instance.SendPublicMessage("mission_next_step");
        nextButton.SetActive(false);
    }

    public void OnPrevClick() {
        NetworkManager.Instance.SendPublicMessage("mission_prev_step");
        prevButton.SetActive(false);
    }


    
}
