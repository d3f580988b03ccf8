/*
 * Holds TextMeshPro labels for the active hand and each controller's grip, trigger and touchpad
 * readouts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.XR;

public class ViveControllerTest : MonoBehaviour
{
    public TMP_Text usedHand;
    public TMP_Text leftGrip;
    public TMP_Text leftTrigger;
    public TMP_Text lefttouchPad;

    public TMP_Text rightGrip;
    public TMP_Text rightTrigger;
    public TMP_Text righttouchPad;
}
