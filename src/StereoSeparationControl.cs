using UnityEngine;

public class StereoSeparationControl : MonoBehaviour
{
    public Transform leftScreen;
    public Transform rightScreen;

    void Start()
    {
        StereoSeparateController.DistanceChanged += DistanceChanged;
    }
    private void OnDestroy()
    {
        StereoSeparateController.DistanceChanged -= DistanceChanged;    
    }

    /// <summary>
    /// Screens move symmetrically in local space: distance 0.1 puts the left screen at x = 0.1 and the
    /// right at x = -0.1.
    /// </summary>
    private void DistanceChanged(float distance)
    {
        leftScreen.localPosition = new Vector3(distance,0,0);
        rightScreen.localPosition = new Vector3(-distance,0,0);
        Debug.Log("Distance changed "+distance);
    }
}
