/// <summary>
/// Three seat positions: left, right and back.
/// </summary>
public enum SeatPlace
{
    LEFT,
    RIGHT,
    BACK
}
