/*
 * Holds one local-view flag shared by every instance; each toggle flips it.
 */
using UnityEngine;

public class Camera360Controls : MonoBehaviour
{
    static bool localView;

    public static bool IsLocalView()
    {
        return localView;
    }

    public void ToggleLocalView()
    {
        localView = !localView;
    }
}
