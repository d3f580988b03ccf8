using UnityEngine;

public class AttachToLiveVideo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
