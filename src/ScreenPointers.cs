using Network;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Controls the screen pointer for the driver and broadcasts the pointer location to other clients in the room via Sfs message`spointer`
/// </summary>
public class ScreenPointers : MonoBehaviour
{
    /// <summary>
    /// The active vehicle the player is in charge at the moment
    /// </summary>
    private Transform shootingTransform;
    /// <summary>
    /// The hand the pointer will be in. Not used for now
    /// </summary>
    private Transform handTransform;
    /// <summary>
    /// The left pointer visual. The visual pointer is placed on a layer that only the driver/pilot can see
    /// </summary>
    public RectTransform leftPointer;
    /// <summary>
    /// The right pointer visual. The visual pointer is placed on a layer that only the driver/pilot can see
    /// </summary>
    public RectTransform rightPointer;

    /// <summary>
    /// Left pointer local will only appear in the pilot left-hand seat
    /// </summary>
    public RectTransform leftPointerLocal;
    /// <summary>
    /// Right pointer will only appear in the pilot right-hand seat
    /// </summary>
    public RectTransform rightPointerLocal;

    /// <summary>
    /// keeps track of the time so that the signal will only be sent 10 times per second max. Also limits bandwidth consumption
    /// </summary>
    private float lastSentTime;

    /// <summary>
    /// Starting target, used only until the first message for this side arrives.
    /// </summary>
    private Vector2 leftPosTarget = new Vector2(-100, -100);
    private Vector2 rightPosTarget = new Vector2(-100, -100);

    /// <summary>
    /// Time.time of the last message for each side. Update hides that pointer once more than one
    /// second passes without a new one.
    /// </summary>
    private float leftReceiveTimestamp;
    private float rightReceiveTimestamp;

    private void Start()
    {
        shootingTransform = GameStateManager.instace.mainDrone;
        // listen for the pointer update event from the server
        NetworkManager.Instance.AddMessageListener("spointer", SPointerEvent);
        if (DroneSettings.seatPlace == SeatPlace.LEFT)
        {
            leftPointerLocal.gameObject.SetActive(true);
        }
        else if (DroneSettings.seatPlace == SeatPlace.RIGHT)
        {
            rightPointerLocal.gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        NetworkManager.Instance.RemoveMessageListener("spointer", SPointerEvent);
    }
    /// <summary>
    /// This is called when a pointer position event is received from the server. Move the corresponding pointer
    /// </summary>
    void SPointerEvent(Sfs2X.Core.BaseEvent evt)
    {
        Sfs2X.Entities.User sender = (Sfs2X.Entities.User)evt.Params["sender"];
        ISFSObject data = (SFSObject)evt.Params["data"];

        // Values arrive as fractions of half the panel size and are scaled by this client's own
        // panel, so screens of different sizes agree. For example, x = 0.5 on an 800-wide panel
        // gives 200.
        float x = SmartfoxManager.getFloatValue(data, "x") * (VideoScreenRect.Instance.panel.rect.width * 0.5f);
        float y = SmartfoxManager.getFloatValue(data, "y") * (VideoScreenRect.Instance.panel.rect.height * 0.5f);
        
        // The sender sets isLeft from isMainPilot, so the main pilot moves the left pointer and
        // everyone else moves the right one.
        if (data.GetInt("isLeft") == 1)
        {
            // move the left pointer
            leftPosTarget = new Vector2(x, y);
            leftReceiveTimestamp = Time.time;
        }
        else
        {
            // move the right pointer
            rightPosTarget = new Vector2(x, y);
            rightReceiveTimestamp = Time.time;
        }
    }

    Vector2 localMousePos = Vector2.zero;
    private void Update()
    {
       
        if (Time.time - leftReceiveTimestamp > 1f)
        {
            leftPointer.gameObject.SetActive(false);
        }
        else
        {
            leftPointer.gameObject.SetActive(true);
            // Each frame covers 20% of the remaining gap, which smooths the roughly 10 Hz updates.
            // The smoothing speed depends on frame rate.
            leftPointer.anchoredPosition = Vector2.Lerp(leftPointer.anchoredPosition, leftPosTarget, 0.2f);
        }

        if (Time.time - rightReceiveTimestamp > 1f)
        {
            rightPointer.gameObject.SetActive(false);
        }
        else
        {
            rightPointer.gameObject.SetActive(true);
            rightPointer.anchoredPosition = Vector2.Lerp(rightPointer.anchoredPosition, rightPosTarget, 0.2f);
        }

        // Observers only display remote pointers. They never move a local pointer or send their
        // own.
        if (DroneSettings.isObserver)
        {
            return;
        }

        if (VideoScreenRect.Instance == null)
        {
            return;
        }

        // The screen mouse position is put into the panel's local space, the same space used by
        // rect.Contains and anchoredPosition.
        localMousePos = VideoScreenRect.Instance.panel.InverseTransformPoint(Input.mousePosition);
       
        // send 10 times per second
        if (VideoScreenRect.Instance.panel.rect.Contains(localMousePos))
        {
            if (DroneSettings.seatPlace == SeatPlace.LEFT)
            {
                leftPointerLocal.anchoredPosition = localMousePos;
            }
            else if (DroneSettings.seatPlace == SeatPlace.RIGHT)
            {
                rightPointerLocal.anchoredPosition = localMousePos;
            }

            // Sends at most one message per 0.1 s.
            if (Time.time - lastSentTime > 1f / 10f)
            {
                lastSentTime = Time.time;

                // This is the inverse of the scaling in SPointerEvent. For example, x = 200 on an
                // 800-wide panel sends 0.5.
                float x = (localMousePos.x / (VideoScreenRect.Instance.panel.rect.width * 0.5f));
                float y = (localMousePos.y / (VideoScreenRect.Instance.panel.rect.height * 0.5f));

                ISFSObject data = new SFSObject();
                data.PutDouble("x", x);
                data.PutDouble("y", y);
                data.PutInt("isLeft", DroneSettings.isMainPilot ? 1 : 0);

                NetworkManager.Instance.SendPublicMessage("spointer", data);
            }
        }
        else
        {
            
            // Outside the panel, the local pointer is parked at x = 2000 rather than deactivated.
            // Nothing is sent, so remote copies hide after one second.
            if (DroneSettings.seatPlace == SeatPlace.LEFT)
            {
                leftPointerLocal.anchoredPosition = new Vector2(2000, 0);
            }
            else if (DroneSettings.seatPlace == SeatPlace.RIGHT)
            {
                rightPointerLocal.anchoredPosition = new Vector2(2000, 0);
            }
        }
    }
}
