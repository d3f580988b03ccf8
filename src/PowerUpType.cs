/// <summary>
/// Power-up kinds, including a general shield and four directional shields.
/// </summary>
public enum PowerUpType
{
    Power,
    Health,
    Ammo,
    Shield,
    SheildFront,
    SheildBack,
    SheildLeft,
    SheildRight
}
