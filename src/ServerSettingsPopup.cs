using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup that the I key opens on the first screen. The choice is kept in PlayerPrefs and read
/// the first time the class is used, since the popup object is inactive until opened.
/// </summary>
public class ServerSettingsPopup : MonoBehaviour
{
    public static int privateServerSelected = PlayerPrefs.GetInt("privateServerSelected", 0);
    public static string serverip = PlayerPrefs.GetString("serverip", "127.0.0.1");

    [SerializeField] Toggle privateServerToggle;
    [SerializeField] TMP_InputField serverIpInput;

    void OnEnable()
    {
        privateServerToggle.isOn = privateServerSelected == 1;
        serverIpInput.text = serverip;
    }

    /// <summary>
    /// An empty address is refused: the popup stays open and nothing is saved.
    /// </summary>
    public void OnSaveClicked()
    {
        string address = serverIpInput.text.Trim();
        if (address == "")
        {
            Debug.Log("Server address is empty");
            return;
        }
        privateServerSelected = privateServerToggle.isOn ? 1 : 0;
        serverip = address;
        PlayerPrefs.SetInt("privateServerSelected", privateServerSelected);
        PlayerPrefs.SetString("serverip", serverip);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
    }

    public void OnCloseClicked()
    {
        gameObject.SetActive(false);
    }
}
