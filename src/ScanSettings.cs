// The coverage-scan settings shared through room variable "scan_settings", and the step labels.
public static class ScanSettings
{
    /// <summary>
    /// These values are set from the shared "scan_settings" room variable and read wherever scan
    /// settings are needed.
    /// </summary>
    public static int photoformatindex;
    public static int photofreqval;
    public static int angularspeedval;
    public static int scansettings_speed;
    public static int autoImageStart;
    public static int scansettings_wpd;
    /// <summary>
    /// Starts empty rather than null, so it can be compared or joined before it is first set.
    /// </summary>
    public static string scansettings_pmode = "";
    public static int setting_ev;
    public static int setting_cameraHeading;
    /// <summary>
    /// Seven labels from -3 to +3, so index 3 is 0.
    /// </summary>
    public static string[] cameraExposure = { "-3", "-2", "-1", "0", "+1", "+2", "+3" };
    public static string[] cameraDirection = { "Forward", "Backward", "Left", "Right" };
}
