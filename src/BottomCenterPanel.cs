/*
 * Shows or hides the auto-mission tab from the autoflight config flag when the component wakes.
 */
using UnityEngine;

public class BottomCenterPanel : MonoBehaviour
{
    [SerializeField]
    GameObject autoMissionTab;
    [SerializeField]
    GameObject autoMissionPage;
    [SerializeField]
    GameObject markersPage;

    void Awake()
    {
        // Without this key all three objects keep their scene state; a false flag also switches to
        // the markers page.
        if (ConfigLoader.configData.HasField("autoflight"))
        {
            var autoflight = ConfigLoader.configData["autoflight"].b;
            autoMissionTab.SetActive(autoflight);
            if (!autoflight)
            {
                markersPage.SetActive(true);
                autoMissionPage.SetActive(false);
            }
        }
    }
}
