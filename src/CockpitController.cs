using UnityEngine;


public class CockpitController : MonoBehaviour
{
    public RectTransform videoScreen;

    private DroneMissionState droneMissionState;

    public bool isVideoScreenHit = false;

    /// <summary>
    /// Holds the live instance. It is cleared on destroy so callers get null instead of a destroyed
    /// object.
    /// </summary>
    public static CockpitController instance;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        droneMissionState = GameStateManager.instace.droneMissionState;
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnScreenPointerDown()
    {
        // Stays true only between pointer down and pointer up.
        isVideoScreenHit = true;
    }

    public void OnScreenPointerUp()
    {
        isVideoScreenHit = false;
    }
}
