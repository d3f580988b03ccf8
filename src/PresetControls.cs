/*
 * Loads three flight-control presets for the current mission from a web endpoint. The pilot picks
 * one by button, by keys 1 to 3, or through the NorthButton event, which cycles through them.
 * Picking highlights the matching slot and, once presets have loaded, broadcasts the preset's
 * values and index as a preset_change public message. Incoming preset_change messages only move
 * the highlight, so every participant shows the same slot. The main pilot announces preset 0 as
 * soon as loading succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresetControls : MonoBehaviour
{
    /// <summary>
    /// Stays null until the request succeeds; until then, selections change only the highlight.
    /// </summary>
    private JSONObject presets;
    [SerializeField] private RectTransform p1Rect;
    [SerializeField] private RectTransform p2Rect;
    [SerializeField] private RectTransform p3Rect;
    [SerializeField] private Sprite presetNormal;
    [SerializeField] private Sprite presetSelected;
    /// <summary>
    /// Holds the index, 0 to 2, of the highlighted slot.
    /// </summary>
    private int presetSelectedId;

    private void Awake()
    {
        // Deactivating in Awake means Start never runs when presets are disabled, so no events are
        // subscribed and no request is made.
        gameObject.SetActive(ConfigLoader.presetsEnable);
    }

    void Start()
    {
        SmartfoxManager.instance.presetChange += OnReceivePreset;
        RalveLixInputManager.NorthButton += OnNextPresetClicked;

        // The coroutine completes after Start returns, so the buttons can be clicked before any
        // presets exist.
        StartCoroutine(LoadPresets(DroneSettings.GetUrl("Presets", DroneSettings.passcodeStr + "&missionId=" + DroneSettings.missionData.missionId)));
        p1Rect.GetComponent<Button>().onClick.AddListener(OnPreset1Clicked);
        p2Rect.GetComponent<Button>().onClick.AddListener(OnPreset2Clicked);
        p3Rect.GetComponent<Button>().onClick.AddListener(OnPreset3Clicked);
    }

    private void OnDestroy()
    {
        SmartfoxManager.instance.presetChange -= OnReceivePreset;
        RalveLixInputManager.NorthButton -= OnNextPresetClicked;
    }

    private void Update()
    {
        // The keys go through the same handlers as the buttons, so the observer check and click
        // sound apply here too.
        if (UnityEngine.InputSystem.Keyboard.current == null)
            return;

        if (UnityEngine.InputSystem.Keyboard.current.digit1Key.wasPressedThisFrame)
            OnPreset1Clicked();

        if (UnityEngine.InputSystem.Keyboard.current.digit2Key.wasPressedThisFrame)
            OnPreset2Clicked();

        if (UnityEngine.InputSystem.Keyboard.current.digit3Key.wasPressedThisFrame)
            OnPreset3Clicked();
    }

    IEnumerator LoadPresets(string url)
    {
        using UnityEngine.Networking.UnityWebRequest uwr = UnityEngine.Networking.UnityWebRequest.Get(url);
        yield return uwr.SendWebRequest();
        Debug.Log("mission " + url);
        if (uwr.result == UnityEngine.Networking.UnityWebRequest.Result.Success)
        {
            presets = (new JSONObject(uwr.downloadHandler.text));
            // Only the main pilot sends preset 0 here; other participants follow its message
            // through OnReceivePreset.
            if (DroneSettings.isMainPilot)
                SendPreset(0);
        }
    }

    void OnNextPresetClicked()
    {
        // Wraps around, 0 to 1 to 2 and back to 0. Unlike the click handlers, this path has no
        // observer check and plays no sound.
        presetSelectedId++;
        if (presetSelectedId > 2)
            presetSelectedId = 0;
        
        SendPreset(presetSelectedId);
    }

    public void OnPreset1Clicked()
    {
        if (DroneSettings.isObserver)
            return;

        SoundManager.instance.PlayButtonClick();
        SendPreset(0);
    }

    public void OnPreset2Clicked()
    {
        if (DroneSettings.isObserver)
            return;

        SoundManager.instance.PlayButtonClick();
        SendPreset(1);
    }

    public void OnPreset3Clicked()
    {
        if (DroneSettings.isObserver)
            return;

        SoundManager.instance.PlayButtonClick();
        SendPreset(2);
    }

    private void SendPreset(int i)
    {
        presetSelectedId = i;
        p2Rect.GetComponent<Image>().sprite = presetNormal;
        p3Rect.GetComponent<Image>().sprite = presetNormal;
        p1Rect.GetComponent<Image>().sprite = presetNormal;

        // All three slots are reset first, so an index outside 0 to 2 leaves none highlighted.
        switch (presetSelectedId)
        {
            case 0:
                p1Rect.GetComponent<Image>().sprite = presetSelected;
                break;
            case 1:
                p2Rect.GetComponent<Image>().sprite = presetSelected;
                break;
            case 2:
                p3Rect.GetComponent<Image>().sprite = presetSelected;
                break;
        }

        if (presets != null)
        {
            // Each numeric value is read from presets["info"][i] and cast to int, dropping any
            // fraction. For example, 12.7 is sent as 12.
            Sfs2X.Entities.Data.ISFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject();
            sfsObject.PutUtfString("pilot_preset_name", presets["info"][i]["pilot_preset_name"].str);
            sfsObject.PutInt("left_right_speed", (int)presets["info"][i]["left_right_speed"].n);
            sfsObject.PutInt("up_down_speed", (int)presets["info"][i]["up_down_speed"].n);
            sfsObject.PutInt("forward_backward_speed", (int)presets["info"][i]["forward_backward_speed"].n);
            sfsObject.PutInt("minimum_threshold", (int)presets["info"][i]["minimum_threshold"].n);
            sfsObject.PutInt("rotation_speed", (int)presets["info"][i]["rotation_speed"].n);
            sfsObject.PutInt("drone_max_speeds", (int)presets["info"][i]["drone_max_speeds"].n);
            sfsObject.PutInt("dead_zones", (int)presets["info"][i]["dead_zones"].n);

            // The index lets receivers highlight the same slot in OnReceivePreset.
            sfsObject.PutInt("index", i);
            SmartfoxManager.instance.SendPublicMessage("preset_change", sfsObject);
            Debug.Log("preset_change");
        }
    }

    /// <summary>
    /// Changes only the sprites; presetSelectedId and presets are left as they were.
    /// </summary>
    public void OnReceivePreset(Sfs2X.Entities.Data.ISFSObject sfso)
    {
        int index = sfso.GetInt("index");
        p1Rect.GetComponent<Image>().sprite = presetNormal;
        p2Rect.GetComponent<Image>().sprite = presetNormal;
        p3Rect.GetComponent<Image>().sprite = presetNormal;

        // An index outside 0 to 2 leaves all three slots in the normal sprite.
        if (index == 0)
            p1Rect.GetComponent<Image>().sprite = presetSelected;
        else if (index == 1)
            p2Rect.GetComponent<Image>().sprite = presetSelected;
        else if (index == 2)
            p3Rect.GetComponent<Image>().sprite = presetSelected;
    }
}
