/// <summary>
/// Weapon selection tabs numbered 0 to 2, with PrimaryTab as the default.
/// </summary>
public enum WeaponSelectionTab
{
    PrimaryTab,
    SecondaryTab,
    EquipmentTab
}
