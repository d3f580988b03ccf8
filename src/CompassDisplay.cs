/*
 * Turns the compass dial to the drone's yaw. Each new whole-degree heading starts a one-second
 * ease from the dial's current angle, driven frame by frame in Update.
 */
using UnityEngine;

public class CompassDisplay : MonoBehaviour
{
    #region Variables
    [SerializeField] private Transform yawCircle;
    private Quaternion startRotation = Quaternion.identity;
    private Quaternion targetRotation = Quaternion.identity;
    private float compassTimer;
    private int prevValue;
    #endregion Variables

    #region UnityMethods
    void Start()
    {
        SmartfoxManager.screenAngle += UpdateRotation;
    }

    void OnDestroy()
    {
        SmartfoxManager.screenAngle -= UpdateRotation;
    }

    void Update()
    {
        // The timer also serves as the Slerp fraction, so a turn completes after one second: the
        // first frame past it puts the dial on the target, where it stays.
        compassTimer += Time.deltaTime;
        if (compassTimer - Time.deltaTime <= 1)
            yawCircle.localRotation = Quaternion.Slerp(startRotation, targetRotation, compassTimer);
    }
    #endregion UnityMethods

    #region  Delegates
    public void UpdateRotation(float x, float y, float z, int roomId)
    {
        // Only whole-degree changes restart the turn. For example, 45.2 then 45.7 both truncate to
        // 45, so the second is ignored.
        if ((int)y != prevValue)
        {
            prevValue = (int)y;
            compassTimer = 0;
            // Starting from the dial's present rotation means an interrupted turn continues
            // without a jump.
            startRotation = yawCircle.localRotation;
            targetRotation = Quaternion.Euler(0f, 0f, y);
        }
    }
    #endregion Delegates
}
