/*
 * Holds the widgets of one row in a hand-raise list. It maps a pilot type string to an icon and
 * maps boolean states to hand and microphone sprites. Callers fill the public fields and call the
 * setters; the row has no behaviour of its own.
 */
using Network;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HandRaiseItem : MonoBehaviour
{
    public TMP_Text SerialNumberText;
    public TMP_Text nameText;

    [SerializeField]
    private Image pilotTypeIcon;

    [SerializeField]
    private Sprite typeObeserver;

    [SerializeField]
    private Sprite typePilot;

    [SerializeField]
    private Sprite typeCrew;

    [SerializeField]
    private Image voiceIcon;

    [SerializeField]
    private Sprite micOnSprite;

    [SerializeField]
    private Sprite micOffSprite;

    [SerializeField]
    private Image handIcon;

    [SerializeField]
    private Sprite handOn;

    [SerializeField]
    private Sprite handOff;

    public Button micButton;
    public bool isMicEnabled;
    public int versionCount;

    public void SetPilotType(string pilotType)
    {
        // Unknown type strings leave the previous icon in place, and "pilot_observer" uses the
        // crew icon, not the observer icon.
        switch (pilotType)
        {
            case "pilot_observer":
                pilotTypeIcon.sprite = typeCrew;
                break;
            case "observer":
                pilotTypeIcon.sprite = typeObeserver;
                break;
            case "pilot":
            case "copilot":
                pilotTypeIcon.sprite = typePilot;
                break;
        }
    }

    public void SetHandActive(bool active)
    {
        handIcon.sprite = active ? handOn : handOff;
    }


    /// <summary>
    /// The sprite comes from isMicEnabled, so set that field first and then call this method to
    /// refresh the icon.
    /// </summary>
    public void UpdateMic()
    {
        voiceIcon.sprite = isMicEnabled ? micOnSprite : micOffSprite;
    }






}
