/*
 * Drives one toggle button that flips between the basic and pro UI configs, showing the matching
 * sprite and asking ConfigLoader to switch and save the tier.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigChange : MonoBehaviour
{
    public Button toggleButton;
    public Sprite basicOn;
    public Sprite basicOff;
    bool isBasic = true;
    private void Awake()
    {
        // Starts in basic unless ConfigLoader.IsPro, which is also true for account type 0, the
        // same case that hides this object below.
        isBasic = !ConfigLoader.IsPro;
        toggleButton.onClick.AddListener(ToggleButtonClicked);
        toggleButton.GetComponent<Image>().sprite = isBasic ? basicOn : basicOff;

        if(DroneSettings.accountType == 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void ToggleButtonClicked()
    {
        isBasic = !isBasic;
        toggleButton.GetComponent<Image>().sprite = isBasic ? basicOn : basicOff;
        // Only one of these two calls switches: turning basic on loads CONFIG_BASIC, turning it
        // off loads CONFIG_PRO.
        BasicToggleChanged(isBasic);
        ProToggleChanged(!isBasic);
    }

    void BasicToggleChanged(bool value)
    {
        if (value)
            ConfigLoader.ChangeConfig(ConfigLoader.CONFIG_BASIC);
    }

    void ProToggleChanged(bool value)
    {
        if (value)
            ConfigLoader.ChangeConfig(ConfigLoader.CONFIG_PRO);
    }

    void EnterpriseToggleChanged(bool value)
    {
        if (value)
            ConfigLoader.ChangeConfig(ConfigLoader.CONFIG_ENTERPRISE);
    }
}
