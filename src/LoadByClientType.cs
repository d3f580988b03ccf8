/*
 * In Awake, instantiates a copy of objectToLoad as a child when this client is a 3D observer and
 * observer3d is set.
 */
using UnityEngine;

public class LoadByClientType : MonoBehaviour
{

    [SerializeField] bool observer3d;
    [SerializeField] GameObject objectToLoad;
    void Awake()
    {
        if (DroneSettings.isObserver3d && observer3d)
        {
           GameObject.Instantiate(objectToLoad, transform);
        }

       
    }
}
