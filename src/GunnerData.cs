/*
 * Only stores four public references; it has no logic of its own.
 */
using UnityEngine;

public class GunnerData : MonoBehaviour
{
    public GameObject scree360;
    public Transform avatarBase360;
    public Transform sphereParent;
    public Transform sphereParentX;
}
