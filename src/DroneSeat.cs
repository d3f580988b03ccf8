/*
 * Dims the glow object of either seat joystick by setting its material alpha to the reciprocal of
 * a level.
 */
using UnityEngine;

public class DroneSeat : MonoBehaviour
{
    public Transform joystick1Trans;
    public Transform joystick2Trans;
    public GameObject joystick1Glow;
    public GameObject joystick2Glow;

    public void GlowJoystic1(int level)
    {
        SetGlow(joystick1Glow, level);
    }

    public void GlowJoystic2(int level)
    {
        SetGlow(joystick2Glow, level);
    }

    static void SetGlow(GameObject glow, int level)
    {
        Material material = glow.GetComponent<Renderer>().material;
        Color color = material.color;
        // Level 1 gives full alpha and level 4 gives 0.25.
        color.a = 1f / level;
        material.color = color;
    }
}
