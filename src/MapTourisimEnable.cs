using UnityEngine;

public class MapTourisimEnable : MonoBehaviour
{
    public GameObject mapNormal;
    public GameObject mapTourisim;

    // Start is called before the first frame update
    void Start()
    {
        // Only TourismMode swaps in the tour map. Other modes leave both objects as the scene set
        // them.
        if(GameStateManager.gameMode == GameStateManager.TourismMode)
        {
            mapTourisim.SetActive(true);
            mapNormal.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
