using UnityEngine;
using UnityEngine.UI;

public class PositionUI : MonoBehaviour
{
    public Text positionText;


    private void Start()
    {
        // Only game mode "0" shows the position; other modes hide this object and never subscribe.
        if(GameStateManager.gameMode != "0")
        {
            this.gameObject.SetActive(false);
            return;
        }

        DroneManager.PositionUpdate += OnPositionChanged;
    }

    private void OnDestroy()
    {
        if (GameStateManager.gameMode == "0")
        {
            DroneManager.PositionUpdate -= OnPositionChanged;
        }
    }

    public void OnPositionChanged(int pos , int Count)
    {
        // Position 2 of 5 renders as "2/5", with the total at size 30.
        positionText.text = pos + "/<size=30>" + Count+"</size>";
    }
}
