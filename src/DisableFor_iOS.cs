/*
 * Unity component whose Awake hook runs no statements.
 */
using UnityEngine;

public class DisableFor_iOS : MonoBehaviour
{
    void Awake()
    {

    }
}
