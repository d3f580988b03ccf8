// Whether a local video recording is running (the voice chat then records the own voice too).
public class RecordingVideoControl
{
    public static readonly RecordingVideoControl Instance = new RecordingVideoControl();
    public bool isRecording;
}
