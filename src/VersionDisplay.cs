using UnityEngine;
using UnityEngine.UI;

public class VersionDisplay : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Needs a legacy Text on this object, not a TextMeshPro one.
        GetComponent<Text>().text = Application.version;
    }
}
