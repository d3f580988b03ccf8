// Local video recording: while it records, the voice chat replays the own voice into it too (SmartfoxDissonanceNetwork).
using UnityEngine;

public class RecordingVideoControl : MonoBehaviour
{
    public static RecordingVideoControl Instance;
    public bool isRecording;

    void Awake()
    {
        Instance = this;
    }

    public void OnRecordClicked()
    {
        isRecording = !isRecording;
        Debug.Log("recording video " + isRecording);
    }
}
