/*
 * Holds a video player's screens and cameras; CockpitLoader stacks its virtual cameras onto
 * leftCamera and rightCamera.
 */
using UnityEngine;

public class LiveVideoScreens : MonoBehaviour
{
    public Transform leftScreen;
    public Transform rightScreen;
    public GameObject cameraObject;
    public Camera leftCamera;
    public Camera rightCamera;
}
