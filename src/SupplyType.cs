/// <summary>
/// Ammo is 1 and Health 2, so the default value 0 matches no member.
/// </summary>
public enum SupplyType
{
    Ammo = 1,
    Health
}
