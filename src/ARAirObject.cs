/*
 * Spins the object around its own up axis at speed degrees per second, every frame.
 */
using UnityEngine;

public class ARAirObject : MonoBehaviour
{
    public int speed = 40;

    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * speed);
    }
}
