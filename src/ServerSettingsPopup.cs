using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ServerSettingsPopup : MonoBehaviour
{
    public static int privateServerSelected;
    public static string serverip = "127.0.0.1";

    [SerializeField] Toggle privateServerToggle;
    [SerializeField] TMP_InputField serverIpInput;

    void OnEnable()
    {
        privateServerToggle.isOn = privateServerSelected == 1;
        serverIpInput.text = serverip;
    }

    public void OnSaveClicked()
    {
        privateServerSelected = privateServerToggle.isOn ? 1 : 0;
        serverip = serverIpInput.text.Trim();
        gameObject.SetActive(false);
    }

    public void OnCloseClicked()
    {
        gameObject.SetActive(false);
    }
}
