/*
 * Each frame, hides its GameObject for observers, and switches itself off once isInCockpit is set.
 */
using UnityEngine;

public class DisableForObserver : MonoBehaviour
{
    void Update()
    {
        if(DroneSettings.isObserver)
        {
            gameObject.SetActive(false);
        }
        if(DroneSettings.isInCockpit)
        {
            enabled = false;
        }
    }

   
}
