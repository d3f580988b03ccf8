/*
 * Right-hand variant of the glove link: it becomes the static Instance, initialises for the right
 * side, routes right-hand haptic events from SmartfoxManager into the shared haptic methods until
 * destroyed, and calls UpdateHand every frame.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class SenseGloveRightHand : SenseGloveHandLink
{
    public static bool isLoaded;
    public static SenseGloveRightHand Instance;

    private void Awake()
    {
        Instance = this;
        Init(true);
        
        isLoaded = true;
        SmartfoxManager.rightHandHaptics += HandHapticsUpdate;
        SmartfoxManager.rightHandHapticsBuzz += HandHapticsUpdateBuzz;
    }

    private void OnDestroy()
    {
        SmartfoxManager.rightHandHaptics -= HandHapticsUpdate;
        SmartfoxManager.rightHandHapticsBuzz -= HandHapticsUpdateBuzz;
    }

    void Update()
    {
        UpdateHand();
    }
}
