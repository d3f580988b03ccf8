/*
 * Tilts a video screen about its X axis: angles from SmartfoxManager set a new target that Update
 * eases toward over one second, while local UpdateRotation input applies at once within a clamped
 * range. A lock flag, toggled locally and broadcast, or received from public messages, freezes
 * both network angles and easing. Crossing tilt thresholds moves the map canvas and emoji panel
 * and hides or shows the header.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenRotation : MonoBehaviour
{
    [SerializeField]
    private float targetAngle;
    [SerializeField]
    Transform screenTrans;
    [SerializeField]
    Transform mapTrans;
    [SerializeField]
    Transform mapCanvas;
    [SerializeField]
    Transform emojiTrans;
    [SerializeField]
    GameObject headerObject;

    [SerializeField]
    private float testIncreament;

    public static ScreenRotation instance;
    
    private float currentAngle;
    private float startAngle;
    private float time = 0;

    private bool isMapUp = false;

    private bool isLocked = false;

    private void Start()
    {
        instance = this;
        SmartfoxManager.screenAngle += UpdateScreenAngle;
        SmartfoxPublicMessages.OnScreenLock += OnScreenLock;
    }
    private void OnDestroy()
    {
        SmartfoxManager.screenAngle -= UpdateScreenAngle;
        SmartfoxPublicMessages.OnScreenLock -= OnScreenLock;
    }

    private void OnScreenLock(bool locked)
    {
        isLocked = locked;
    }

    public void ScreenLockClicked()
    { 
        isLocked = !isLocked;
        SmartfoxManager.instance.sfsPublicMessages.sendScreenLock(isLocked);
    }

    public void UpdateScreenAngle(float angle,float pan,float roll, int roomId)
    {
        if (isLocked)
        {
            return;
        }
        // A changed target restarts easing from the current angle, e.g. from 0 toward -20, which
        // reaches -10 after half a second.
        if(targetAngle!=angle)
        {
            startAngle = currentAngle;
            targetAngle = angle;
            time = 0;
        }

        // Hysteresis: the map goes up below -12 and down above -10, so angles between them keep
        // the current layout; e.g. -11 leaves it as it is.
        if (targetAngle < -12 && !isMapUp)
        {
            isMapUp = true;
            emojiTrans.localRotation = Quaternion.Euler(57.82f, 0, 0);
            mapCanvas.localPosition = new Vector3(-0.08f, 1.742f, -0.78f);
            mapCanvas.localRotation = Quaternion.Euler(-62.5f, -180, 0);
            headerObject.SetActive(false);
        }
        else if (targetAngle > -10 && isMapUp)
        {
            isMapUp = false;
            emojiTrans.localRotation = Quaternion.Euler(6, 0, 0);
            mapCanvas.localPosition = new Vector3(-0.08f, -1.43f, -1.09f);
            mapCanvas.localRotation = Quaternion.Euler(53.4f, -180, 0);
            headerObject.SetActive(true);
        }
    }

    public void UpdateRotation(Vector2 vec)
    {
        // Not gated by the lock; the result is clamped to -90 through 30 and applied at once, and
        // setting time to 1 stops any easing in progress.
        targetAngle += vec.y;
        if (targetAngle < -90)
        {
            targetAngle = -90;
        }else if (targetAngle > 30)
        {
            targetAngle = 30;
        }

        screenTrans.localEulerAngles = new Vector3(targetAngle,0,0);
        currentAngle = targetAngle;
        time = 1;
    }

    private void Update()
    {
        if (isLocked)
        {
            return;
        }
        if (time < 1)
        {
            time += Time.deltaTime;
            currentAngle = Mathf.Lerp(startAngle, targetAngle, time);
            screenTrans.localEulerAngles = new Vector3(currentAngle, 0, 0);
        }
    }
    
}
