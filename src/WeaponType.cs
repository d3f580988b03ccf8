/// <summary>
/// Three weapon kinds: Lazer, Missile and Flare.
/// </summary>
public enum WeaponType
{
    Lazer,
    Missile,
    Flare
}
