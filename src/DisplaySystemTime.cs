using TMPro;
using UnityEngine;

public class DisplaySystemTime : MonoBehaviour
{
    private TMP_Text timeText;
    // Start is called before the first frame update
    void Start()
    {
        timeText = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // 12-hour time with the culture's AM/PM designator; 14:05 shows as 02:05 PM, rebuilt every
        // frame.
        timeText.text = System.DateTime.Now.ToString("hh:mm tt");
    }
}
