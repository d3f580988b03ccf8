using UnityEngine;

public class ARMarkerGrounUnit : MonoBehaviour
{
    /// <summary>
    /// Serialized so the prefab can be assigned in the inspector.
    /// </summary>
    [SerializeField]
    private GameObject arMakerPrefab;

    // Start is called before the first frame update
    void Start()
    {
    }
}
