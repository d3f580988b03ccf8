/// <summary>
/// Video modes: mono, stereo, 360 and second person.
/// </summary>
public enum VideoMode
{
    MONO,
    STEREO,
    V360,
    SECOND_PERSON
}
