/// <summary>
/// Drone kinds; the single simulator value reuses DroneSettings' constant.
/// </summary>
public enum DroneType
{
    SIMULATOR = DroneSettings.DRONE_SIMULATOR
}
