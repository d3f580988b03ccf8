/// <summary>
/// One message record: its text, box type, a time value and its drone message kind.
/// </summary>
public class MessageData
{
    public string message;
    public MessageBoxType type;
    public float time;
    public DroneMessage messageType;
}
