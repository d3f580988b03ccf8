using UnityEngine;

/// <summary>
/// The SetColor receiver on the root of a cockpit object's prefab: CockpitObjectsController sends
/// each object its colour, which tints every renderer of the object.
/// </summary>
public class ObjectColor : MonoBehaviour
{
    public void SetColor(Color color)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.material.color = color;
        }
    }
}
