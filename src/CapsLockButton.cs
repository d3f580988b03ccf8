using UnityEngine;

/// <summary>
/// Holds no logic; caps state and key case are handled by CodeEntryInputManager.
/// </summary>
public class CapsLockButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
