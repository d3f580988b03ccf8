/*
 * Moves two pointers, one per pilot seat, toward positions received in crosshair messages. Start
 * subscribes ReceiveCrosshair to both the 3D and the 2D crosshair events, and OnDestroy removes
 * both subscriptions so a destroyed instance stops receiving them. Update eases the pointers every
 * frame. For a non-observer in a room, about every 0.1 seconds it also sets the pointer for this
 * client's own seat from a local crosshair value. sendCrosshairPosition posts a "crosshair" public
 * message tagged with the seat.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

public class MouseIcons3D : MonoBehaviour
{

    public RectTransform leftPointer;
    public RectTransform rightPointer;
    Vector2 leftPosTarget = new Vector2(-100, -100);
    Vector2 rightPosTarget = new Vector2(-100, -100);
    float sendTime;
    // Use this for initialization
    void Start()
    {
        SmartfoxManager.instance.onCrosshairUpdate += ReceiveCrosshair;
        SmartfoxManager.instance.onCrosshairUpdate2d += ReceiveCrosshair;
    }

    void OnDestroy()
    {
        SmartfoxManager.instance.onCrosshairUpdate -= ReceiveCrosshair;
        SmartfoxManager.instance.onCrosshairUpdate2d -= ReceiveCrosshair;
    }
    void Update()
    {
        // Uses the same 0.2-per-frame easing as the 2D pointers.
        leftPointer.anchoredPosition = Vector2.Lerp(leftPointer.anchoredPosition, leftPosTarget, 0.2f);
        rightPointer.anchoredPosition = Vector2.Lerp(rightPointer.anchoredPosition, rightPosTarget, 0.2f);
        if (!DroneSettings.isObserver && SmartfoxManager.instance.myRoom != null)
        {

            sendTime += Time.deltaTime;
            if (sendTime < 0.1f)
            {
                return;
            }

            sendTime = 0;

            if (!DroneSettings.isObserver && SmartfoxManager.instance.myRoom != null)
            {
                Vector2 crosshair = Vector2.zero;
                // crosshair stays Vector2.zero, so the y == 0 branch applies: this seat's pointer
                // is hidden and its target set to zero.
                if (DroneSettings.isMainPilot)
                {
                    leftPosTarget = crosshair;
                    if (crosshair.y == 0)
                    {
                        leftPointer.gameObject.SetActive(false);
                    }
                    else
                    {
                        leftPointer.gameObject.SetActive(true);
                    }
                }
                else
                {
                    rightPosTarget = crosshair;
                    if (crosshair.y == 0)
                    {
                        rightPointer.gameObject.SetActive(false);
                    }
                    else
                    {
                        rightPointer.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    void sendCrosshairPosition(float x, float y)
    {
        ISFSObject sfso = new SFSObject();
        sfso.PutFloat("x", x);
        sfso.PutFloat("y", y);
        // A value of 1 marks the main pilot, whose pointer receivers drive on the left.
        sfso.PutInt("isLeft", DroneSettings.isMainPilot ? 1 : 0);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("crosshair", sfso));
    }
    public void ReceiveCrosshair(ISFSObject sfso)
    {

        Vector2 pos = Vector2.zero;
        pos.x = sfso.GetFloat("x");
        pos.y = sfso.GetFloat("y");

        if (sfso.GetInt("isLeft") == 1)
        {
            leftPosTarget = pos;
            // A y below -1900 hides the pointer; unlike the 2D version, a reappearing pointer does
            // not snap and instead eases from its last position.
            if (pos.y < -1900)
            {
                leftPointer.gameObject.SetActive(false);
            }
            else
            {
                leftPointer.gameObject.SetActive(true);
            }
        }
        else
        {
            rightPosTarget = pos;
            if (pos.y < -1900)
            {
                rightPointer.gameObject.SetActive(false);
            }
            else
            {
                rightPointer.gameObject.SetActive(true);
            }

        }
    }
}
