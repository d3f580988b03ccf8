/*
 * Holds controller input state for the drone and lets a UI button cycle the control mode. Start
 * caches the InputCotrol component on the same object, and OnControlChangeClick steps controlMode
 * and shows it in controlModeText.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
public class OVRInputDrone : MonoBehaviour
{

    InputCotrol inputControl;
    Vector2 touchStartPos = Vector2.zero;
    Vector2 touchCurrPos = Vector2.zero;
    Vector2 joyStickPos = Vector2.zero;
    bool touchActive;
    bool primaryTriggerHold;
    bool enableControlerRotation;
    float holdTime;
    int controlMode = 1;
    Quaternion startRotation;
    float tiltCommandTime;
    Vector3 eular360 = Vector3.zero;
    Quaternion target360Rotation = Quaternion.identity;
    Quaternion start360Rotation = Quaternion.identity;
    int inputThresold = 20;
    [SerializeField] Text controlModeText;
    // Use this for initialization
    void Start()
    {
        inputControl = GetComponent<InputCotrol>();
    }

    public void OnControlChangeClick()
    {
        // Cycles between 1 and 2: from 2 the increment gives 3, which wraps back to 1.
        controlMode++;
        if (controlMode >= 3)
        {
            controlMode = 1;
        }
        controlModeText.text = "Control " + controlMode;
    }
    float time;
    float inputCheckTime;
}
