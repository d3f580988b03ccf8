// Values shared between the SmartFox session and the voice chat: the local SmartFox user id.
public static class DissonanceGlobals
{
    public static int LocaluserID;
}
