// The simulated drone of the simulator mode (on the simulator prefab): takes off on command and stops
// when the mission ends.
using UnityEngine;

public class SimulationManager : MonoBehaviour
{
    public bool isFlying;

    public void TakeOffCommand()
    {
        isFlying = true;
    }

    public void EndMission()
    {
        isFlying = false;
    }
}
