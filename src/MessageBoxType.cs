// Colour of a warning box.
public enum MessageBoxType
{
    GREEN,
    YELLOW,
    RED,
}
