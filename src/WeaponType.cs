/// <summary>
/// Six weapon kinds numbered 0 to 5; Rifle is the default value.
/// </summary>
public enum WeaponType
{
    Rifle,
    Pistol,
    Grenade,
    Shield,
    SupplyBox,
    Claymore
}
