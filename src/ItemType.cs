/// <summary>
/// Distinguishes drone items from gimbal items.
/// </summary>
public enum ItemType
{
    DRONE,
    GIMBAL
}
