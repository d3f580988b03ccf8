/*
 * Each frame, points the line rect from p1 toward p2, using Atan2 of their anchored positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineTest : MonoBehaviour
{
    public RectTransform p1;
    public RectTransform p2;
    public RectTransform line;
    

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Vector2 p2pos = p2.anchoredPosition;
        Vector2 p1pos = p1.anchoredPosition;
            var angle = Mathf.Atan2(p2pos.y - p1pos.y, p2pos.x-p1pos.x)*Mathf.Rad2Deg;
            
            // Subtracting 90 makes the line's local up axis face p2: with p2 directly right, the
            // angle is 0 and the z rotation is -90.
            line.localRotation = Quaternion.Euler(0,0,angle - 90);
    }
}
