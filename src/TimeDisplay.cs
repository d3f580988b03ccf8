using UnityEngine;
using UnityEngine.UI;

public class TimeDisplay : MonoBehaviour
{
    [SerializeField]
    private Text timeText;
    [SerializeField] private Text missiontimeText;

    public static int serverTimer = 0;

    void Start()
    {
        SmartfoxManager.instance.updateTime += UpdateTime;
    }
    private void OnDestroy()
    {
        SmartfoxManager.instance.updateTime -= UpdateTime;
    }

    public void UpdateTime(int time)
    {
        int min = time / 60; int sec = time % 60;
        timeText.text = string.Format("{0:0}:{1:00}", min, sec);
        serverTimer = time;
        float timer = DroneSettings.missionData.missionTimeLimit - serverTimer;
        min = (int)timer / 60; sec = (int)timer % 60;
        missiontimeText.text = string.Format("{0:0}:{1:00}", min, sec);
        if (!DroneSettings.isReplayRoom && time <= 0)
        {
            EventManager.Instance.Dispatch(new SessionTimeOutEvent());
        }
    }
}
