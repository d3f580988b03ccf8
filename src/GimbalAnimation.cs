using UnityEngine;

public class GimbalAnimation : MonoBehaviour
{
    [SerializeField] Transform gimbalPivot;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 10 degrees per second, one full turn every 36 seconds.
        gimbalPivot.Rotate(0, Time.deltaTime * 10, 0);
    }
}
