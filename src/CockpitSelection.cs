/*
 * Cycles the cockpit model id through 0 and 1 and the avatar id through 0, 1 and 2 in
 * DroneSettings, updating the matching label after each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class CockpitSelection : MonoBehaviour
{
    [SerializeField]
    private Text buttonText;
    [SerializeField]
    private Text avtarText;
    public void OnCockpitChangeClick()
    {
        DroneSettings.cockpitModelId++;
        if (DroneSettings.cockpitModelId > 1)
            DroneSettings.cockpitModelId = 0;

        // The label is one-based, so id 1 reads "cockpit 2".
        buttonText.text = "cockpit " + (DroneSettings.cockpitModelId + 1);
    }

    public void OnAvatarChangeClick()
    {
        DroneSettings.AvatarId++;
        if (DroneSettings.AvatarId > 2)
            DroneSettings.AvatarId = 0;

        switch (DroneSettings.AvatarId)
        {
            case 0:
                avtarText.text = "Avatar: Male 1";
                break;
            case 1:
                avtarText.text = "Avatar: Male 2";
                break;
            case 2:
                avtarText.text = "Avatar: Female 1";
                break;
            default:
                break;
        }
    }
}
