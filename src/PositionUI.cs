/*
 * Shows the local race place as "place/total", updated by DroneManager.PositionUpdate, in mission
 * mode only.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionUI : MonoBehaviour
{
    public Text positionText;


    private void Start()
    {
        // Only mission mode shows the position; other modes hide this object and never subscribe.
        if(GameStateManager.gameMode != GameStateManager.MissionMode)
        {
            this.gameObject.SetActive(false);
            return;
        }

        DroneManager.PositionUpdate += OnPositionChanged;
    }

    private void OnDestroy()
    {
        // Mirrors the mode check in Start, so only a subscribed instance unsubscribes.
        if (GameStateManager.gameMode == GameStateManager.MissionMode)
        {
            DroneManager.PositionUpdate -= OnPositionChanged;
        }
    }

    public void OnPositionChanged(int pos , int Count)
    {
        // Example: place 2 of 5 gives "2/<size=30>5</size>", drawing the total smaller.
        positionText.text = pos + "/<size=30>" + Count+"</size>";
    }
}
