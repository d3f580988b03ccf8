/*
 * Plain class with empty Start and Update methods and no fields.
 */
using UnityEngine;

public class ConnectionMonitor
{

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
