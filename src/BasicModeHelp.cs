/*
 * Shows the help screen once per helpId in basic mode for non-crew, non-replay users, recording it
 * in PlayerPrefs so later starts skip it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicModeHelp : MonoBehaviour
{
    [SerializeField]
    string helpId;
    [SerializeField]
    GameObject helpScreen;
    // Start is called before the first frame update
    void Start()
    {
        if(!DroneSettings.basicMode || DroneSettings.isCrew || DroneSettings.isReplayRoom)
            return;
        if(PlayerPrefs.GetInt(helpId, 0) != 1) {
            helpScreen.SetActive(true);
        }
        PlayerPrefs.SetInt(helpId, 1);
        PlayerPrefs.Save();
    }
}
