/// <summary>
/// Weapon tabs: Primary 0, Secondary 1, Equipment 2; Primary is the default.
/// </summary>
public enum WeaponTabs
{
    Primary,
    Secondary,
    Equipment
}
