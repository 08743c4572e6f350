/// <summary>
/// Keeps the weapon lists set on the component and, in Awake, copies them into static arrays that
/// any code can read. The lookup methods scan a list in order and return the first entry whose
/// thisName matches exactly, or null. Primary and equipment lookups read the static arrays, so they
/// need Awake to have run first.
/// </summary>
[System.Serializable]
public class GunManager : UnityEngine.MonoBehaviour
{
	public Weapons[] primaryWeaponsEdit;
	public Weapons[] secondaryWeaponsEdit;
	public Weapons[] equipmentEdit;
	[System.NonSerialized]
	public static Weapons[] primaryWeapons;
	[System.NonSerialized]
	public static Weapons[] secondaryWeapons;
	[System.NonSerialized]
	public static Weapons[] equipment;
	public GunManager()
	{
	}
	public virtual void Awake()
	{
		// Each Awake replaces the static arrays, so with several instances the last to wake wins;
		// the entries are the same Weapons objects, not copies.
		primaryWeapons = new Weapons[primaryWeaponsEdit.Length];
		secondaryWeapons = new Weapons[secondaryWeaponsEdit.Length];
		equipment = new Weapons[equipmentEdit.Length];
		for (int i = 0; i < primaryWeapons.Length; i++) {
			primaryWeapons[i] = primaryWeaponsEdit[i];
		}
		for (int j = 0; j < secondaryWeapons.Length; j++) {
			secondaryWeapons[j] = secondaryWeaponsEdit[j];
		}
		for (int k = 0; k < equipment.Length; k++) {
			equipment[k] = equipmentEdit[k];
		}
	}
	public virtual Weapons GetPrimaryWeapon(string name)
	{
		for (int i = 0; i < primaryWeapons.Length; i++) {
			if (primaryWeapons[i].thisName == name) {
				return primaryWeapons[i];
			}
		}
		return null;
	}
	public virtual Weapons GetSecondaryWeapon(string name)
	{
		for (int i = 0; i < secondaryWeaponsEdit.Length; i++) {
			if (secondaryWeaponsEdit[i].thisName == name) {
				return secondaryWeaponsEdit[i];
			}
		}
		return null;
	}
	public virtual Weapons GetEquipment(string name)
	{
		for (int i = 0; i < equipment.Length; i++) {
			if (equipment[i].thisName == name) {
				return equipment[i];
			}
		}
		return null;
	}
}
