// Stand-in for the mobile "Vibration" plugin (global namespace): no vibration motor here, Init only records that it ran.
public static class Vibration
{
    public static bool initialized;

    public static void Init()
    {
        initialized = true;
    }
}
