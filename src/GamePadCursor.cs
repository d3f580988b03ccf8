/*
 * Drives an on-screen cursor with the right stick while left-stick movement is disabled. Start
 * takes this object's own rect as the movement bounds, hides the cursor and subscribes to the
 * input events, which OnDestroy removes.
 */
using UnityEngine;

public class GamePadCursor : MonoBehaviour
{
    [SerializeField] private RectTransform cursor;
    private Rect boundaryRect = new Rect();
    // Start is called before the first frame update
    void Start()
    {
        boundaryRect = GetComponent<RectTransform>().rect;
        Debug.Log("boundary " + boundaryRect.ToString());
        cursor.gameObject.SetActive(false);
        RalveLixInputManager.rightStickAim += RightStickAim;
        RalveLixInputManager.WestButton += WestButton;
    }

    private void OnDestroy() 
    {
        RalveLixInputManager.rightStickAim -= RightStickAim;
        RalveLixInputManager.WestButton -= WestButton;
    }

    void WestButton()
    {
        cursor.gameObject.SetActive(!RalveLixInputManager.leftStickMovementEnable);
    }

    Vector2 joystick = Vector2.zero;
    void RightStickAim(Vector2 dir)
    {
        // Inputs under 0.15 magnitude count as zero, so stick drift does not creep the cursor.
        joystick = dir.magnitude > 0.15f ? dir : Vector2.zero;
        Debug.Log("right stickAim " + dir.ToString());
    }

    public static Vector3 CursorPosition = Vector2.zero;
    void Update()
    {
        if(!RalveLixInputManager.leftStickMovementEnable)
        {
            // Full deflection moves 1000 units per second, about 16.7 per frame at 60 fps; a step
            // leaving the bounds is dropped whole.
            var pos = cursor.anchoredPosition + joystick*Time.deltaTime* 1000;
            if(boundaryRect.Contains(pos))
            {
                cursor.anchoredPosition = pos;
                CursorPosition = cursor.position;
            }
        }
    }
}
