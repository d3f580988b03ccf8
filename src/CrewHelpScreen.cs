/*
 * Shows the help panel on start unless the saved "crewhelp" counter has moved past this screen's
 * id, and moves that counter past the id when the panel is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrewHelpScreen : MonoBehaviour
{
    [SerializeField]
    private int helpId;

    [SerializeField]
    private GameObject helpScreen;

    [SerializeField]
    private Button closeButton;

    void Start()
    {
        // With no saved value the counter is 1, so a screen with helpId 1 shows; closing it stores
        // 2 and it stays hidden afterwards.
        int helpViewCount = PlayerPrefs.GetInt("crewhelp", 1);
        if (helpId >= (helpViewCount))
        {
            helpScreen.SetActive(true);
        }

        closeButton.onClick.AddListener(OnCloseClicked);
    }


    void OnCloseClicked()
    {
        helpScreen.SetActive(false);
        PlayerPrefs.SetInt("crewhelp", helpId + 1);
        PlayerPrefs.Save();
    }

}
