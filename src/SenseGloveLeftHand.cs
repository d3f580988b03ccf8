/*
 * Left-hand variant of the glove link: it becomes the static Instance, initialises for the left
 * side, routes left-hand haptic events from SmartfoxManager into the shared haptic methods until
 * destroyed, and calls UpdateHand every frame.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class SenseGloveLeftHand : SenseGloveHandLink
{

    public static bool isLoaded;
    public static SenseGloveLeftHand Instance;

    void Awake()
    {
        Instance = this;
        isLoaded = true;
        Init(false);
        SmartfoxManager.leftHandHaptics += HandHapticsUpdate;
        SmartfoxManager.leftHandHapticsBuzz += HandHapticsUpdateBuzz;
    }

    private void OnDestroy()
    {
        SmartfoxManager.leftHandHaptics -= HandHapticsUpdate;
        SmartfoxManager.leftHandHapticsBuzz -= HandHapticsUpdateBuzz;
    }

    void Update()
    {
        UpdateHand();
    }
}
