/*
 * Shows the two pilots' mouse pointers over the cockpit UI and streams this client's own mouse
 * position to the room. Update eases both remote pointers toward targets set by ReceiveMouse
 * (subscribed in Start) and by ReceiveCrosshair. It also draws a local pointer at the raw mouse
 * position and, for non-observers in a room, sends normalized coordinates about every 0.1 seconds,
 * tagged with the sender's seat. The tag is 1 when the sender is the main pilot, so the left
 * pointer follows the main pilot and the right pointer the other pilot. The system cursor stays
 * hidden, including after regaining focus or resuming.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

public class MouseIcons : MonoBehaviour
{

    public RectTransform controlsRect;
    public RectTransform leftPointer;
    public RectTransform rightPointer;
    [SerializeField] RectTransform localMousePointer;
    /// <summary>
    /// Minimum number of seconds between mouse messages; because sendTime is reset to 0 after each
    /// send, this caps sending at about ten messages per second.
    /// </summary>
    float sendRate = 0.1f;
    float sendTime;

    [SerializeField] Sprite mouseIcon;
    [SerializeField] Sprite crosshair;
    bool isCursorColorChanged;
    /// <summary>
    /// Targets stay at (-100,-100) until the first message for that seat arrives.
    /// </summary>
    Vector2 leftPosTarget = new Vector2(-100, -100);
    Vector2 rightPosTarget = new Vector2(-100, -100);
    // Use this for initialization
    void Start()
    {
        SmartfoxManager.instance.onMouseUpdate += ReceiveMouse;
        Cursor.visible = false;
  
        VRDraggable.onDragActive += OnDragActive;
    }
    public void OnDragActive(bool active)
    {
        // While a drag is active, the main pilot's client makes the left pointer fully
        // transparent, and other clients give the right pointer the green tint, which is also its
        // colour after dragging ends.
        if(active)
        {
            if(DroneSettings.isMainPilot)
            {
                leftPointer.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
            }
            else
            {
                rightPointer.GetComponent<Image>().color = new Color(0.2980184f, 0.9433962f, 0.2269491f, 1f);
            }
        }
        else
        {
            if(DroneSettings.isMainPilot)
            {
                if(leftPointer!=null)
                  leftPointer.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                if(rightPointer!=null)
                    rightPointer.GetComponent<Image>().color = new Color(0.2980184f, 0.9433962f, 0.2269491f, 1f);
            }
        }
    }
    
    void Update()
    {
        // A fixed factor of 0.2 moves each pointer a fifth of the remaining distance per frame
        // (from 0 toward 100 it reaches 20, then 36), so easing speed depends on frame rate.
        leftPointer.anchoredPosition = Vector2.Lerp(leftPointer.anchoredPosition, leftPosTarget, 0.2f);
        rightPointer.anchoredPosition = Vector2.Lerp(rightPointer.anchoredPosition, rightPosTarget, 0.2f);
        localMousePointer.anchoredPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        if (!DroneSettings.isObserver && SmartfoxManager.instance.myRoom != null)
        {

            // Non-main pilots tint their local pointer green once, and the flag stops this from
            // repeating every frame.
            if (!DroneSettings.isMainPilot && !isCursorColorChanged)
            {
                isCursorColorChanged = true;
                localMousePointer.GetComponent<Image>().color = new Color(0.2980184f, 0.9433962f, 0.2269491f, 1f);
            }
            sendTime += Time.deltaTime;
            if (sendTime < sendRate)
            {
                return;
            }
            sendTime = 0;

            ISFSObject sfso = new SFSObject();
            // Coordinates are divided by the screen size so receivers with other resolutions can
            // rescale them; for example, x 960 on a 1920-wide screen is sent as 0.5.
            sfso.PutFloat("x", Input.mousePosition.x / Screen.width);
            sfso.PutFloat("y", Input.mousePosition.y / Screen.height);
            sfso.PutInt("isLeft", DroneSettings.isMainPilot ? 1 : 0);
            SmartfoxManager.instance.SendPublicMessage("mouse", sfso);
            // The same normalized position is also handed to DataCaptureManager on each send.
            DataCaptureManager.Instance.AddMouseData(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
        }
    }

    void sendCrosshairPosition(float x, float y)
    {
        if (SmartfoxManager.instance.myRoom != null)
        {
            ISFSObject sfso = new SFSObject();
            sfso.PutFloat("x", x);
            sfso.PutFloat("y", y);
            sfso.PutInt("isLeft", DroneSettings.isMainPilot ? 1 : 0);
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("crosshair2d", sfso));
        }
    }

    public void ReceiveCrosshair(ISFSObject sfso)
    {
        if (CockpitController.instance != null)
        {
            Vector2 pos = Vector2.zero;
            pos.x = sfso.GetFloat("x");
            pos.y = sfso.GetFloat("y");
            // The received point is treated as local to the video screen's RectTransform and
            // converted to world space before it becomes a target.
            Vector2 worldPos = CockpitController.instance.videoScreen.GetComponent<RectTransform>().TransformPoint(pos);

            if (sfso.GetInt("isLeft") == 1)
            {
                leftPosTarget = worldPos;
                // A y below -1900 hides the pointer. When a hidden pointer reappears, it is placed
                // straight at the target so it does not glide in from its old spot.
                if (pos.y < -1900)
                {
                    leftPointer.gameObject.SetActive(false);
                }
                else if (leftPointer.gameObject.activeSelf == false)
                {
                    leftPointer.gameObject.SetActive(true);
                    leftPointer.anchoredPosition = leftPosTarget;
                }
                leftPointer.GetComponent<Image>().sprite = crosshair;


            }
            else
            {
                rightPosTarget = worldPos;
                if (pos.y < -1900)
                {
                    rightPointer.gameObject.SetActive(false);
                }
                else if (rightPointer.gameObject.activeSelf == false)
                {
                    rightPointer.gameObject.SetActive(true);
                    rightPointer.anchoredPosition = rightPosTarget;
                }
                rightPointer.GetComponent<Image>().sprite = crosshair;
            }
        }
    }
    public void ReceiveMouse(ISFSObject sfso)
    {
        // 3D observers never show these 2D pointers, so both are hidden and the message is
        // ignored.
        if (DroneSettings.isObserver3d)
        {
            leftPointer.gameObject.SetActive(false);
            rightPointer.gameObject.SetActive(false);
            return;
        }
        Vector2 pos = Vector2.zero;
        // Rescales the normalized value to this screen; for example, 0.5 becomes 640 on a
        // 1280-wide screen.
        pos.x = sfso.GetFloat("x") * Screen.width;
        pos.y = sfso.GetFloat("y") * Screen.height;
        bool isLeft = sfso.GetInt("isLeft") == 1 ? true : false;
        if (isLeft)
        {
            leftPosTarget = pos;
        }
        else
        {
            rightPosTarget = pos;
        }

        if (CockpitController.instance != null)
        {
            RectTransform screen = CockpitController.instance.videoScreen.GetComponent<RectTransform>();
            // The pointer is hidden while it lies inside the video screen's rect and shown outside
            // it; without a CockpitController, its visibility is left as it was.
            Vector2 localPos = screen.InverseTransformPoint(pos);
            if (screen.rect.Contains(localPos))
            {
                if (isLeft)
                {
                    leftPointer.gameObject.SetActive(false);
                }
                else
                {
                    rightPointer.gameObject.SetActive(false);
                }
            }
            else
            {
                if (isLeft)
                {
                    leftPointer.gameObject.SetActive(true);
                }
                else
                {
                    rightPointer.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Regaining focus, or resuming from a pause, hides the system cursor again.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            Cursor.visible = false;
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            Cursor.visible = false;
        }
    }
}
