/*
 * Deactivates its own GameObject in Awake whenever the macos flag is ticked in the Inspector.
 */
using UnityEngine;

public class DisableByPaltform : MonoBehaviour
{

    public bool ios;
    public bool android;
    public bool pc;

    public bool macos;

    public bool vr;
    void Awake()
    {
        if (macos)
        {
            this.gameObject.SetActive(false);
        }

    }
}
