/// <summary>
/// Stages of the drone app, from code entry to the control room.
/// </summary>
public enum DroneGameState
{
    CodeEntry,
    WaitingScreen,
    Cockpit,
    MissionRoom,
    ControlRoom
}
