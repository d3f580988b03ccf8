/*
 * Counter-rotates the attached object against drone rotation angles from SmartfoxManager by
 * negating each axis, and each frame moves 20 percent of the remaining way toward that target, so
 * the speed depends on frame rate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Video360Rotation : MonoBehaviour
{
    Quaternion targetRotation;

    void Start()
    {
        SmartfoxManager.instance.droneRotation += DroneRotation;
    }

    private void OnDestroy()
    {
        SmartfoxManager.instance.droneRotation -= DroneRotation;
    }

    public void DroneRotation(float x, float y, float z)
    {
        targetRotation = Quaternion.Euler(-x, -y, -z);
    }

    private void Update()
    {
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, 0.2f);
    }   
}
