/*
 * Shows the mission name as the title. In 2D mode a CockpitTitleChangeEvent replaces it, but only
 * while the game is in free-flight mode.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CockpitTitleText : MonoBehaviour
{
    [SerializeField] TMP_Text titleText;

    void Start()
    {
        // Replaces whatever the inspector assigned with the TMP_Text on this object.
        titleText = GetComponent<TMP_Text>();
        Debug.Log("mission  "+ DroneSettings.missionData.mission_name);
        titleText.text = DroneSettings.missionData.mission_name;
        if (DroneSettings.is2d)
        {
            EventManager.Instance.AddListener<CockpitTitleChangeEvent>(OnTitleChange);
        }
    }

   
    private void OnDestroy()
    {
      // Mirrors the is2d check in Start, so the listener is removed only where it was added.
      if (DroneSettings.is2d)
        {
            EventManager.Instance.RemoveListener<CockpitTitleChangeEvent>(OnTitleChange);
        }
    }
    public void OnTitleChange(IEvent titleEvent)
    {
        if(GameStateManager.IsFreeFlightMode)
        {
            titleText.text = ((CockpitTitleChangeEvent)titleEvent).title;
        }
        
    }

    
}
