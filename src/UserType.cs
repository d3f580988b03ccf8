/// <summary>
/// The roles a user can have, with NONE meaning no role.
/// </summary>
public enum UserType
{
    NONE,
    PILOT,
    COPILOT,
    OBSERVER,
    PUBLIC_OBSERVER,
    CAMERA_OBSERVER,
    WEB_PILOT
}
