using UnityEngine;

public class CockpitARLoader : MonoBehaviour
{
    public GameObject cameraTilt;
    // Start is called before the first frame update
    void Start()
    {
        // Read once at Start; later changes to isTiltEnabled are not picked up here.
        cameraTilt.SetActive(CockpitObjectLoader.isTiltEnabled);
    }
}
