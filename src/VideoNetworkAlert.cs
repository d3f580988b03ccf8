using UnityEngine;

public class VideoNetworkAlert : MonoBehaviour
{
    [SerializeField] private GameObject alertObject;
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
