public static class HapticManager
{
    // Lets haptics play while the microphone records; only iOS audio sessions need that, so there is nothing to switch here.
    public static void AllowHapticswithMic()
    {
    }
}
