/*
 * In Awake, activates an already-placed object only for 3D observer clients that are not public
 * observers, and only when observer3d is set.
 */
using UnityEngine;

public class EnableByClientType : MonoBehaviour
{

    [SerializeField] bool observer3d;
    [SerializeField] GameObject objectToLoad;
    void Awake()
    {
        if (DroneSettings.isObserver3d && observer3d && DroneSettings.userType != UserType.PUBLIC_OBSERVER)
        {
           objectToLoad.gameObject.SetActive(true);
        }

       
    }
}
