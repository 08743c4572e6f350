/// <summary>
/// Describes one weapon entry: the name used for lookups, its prefab, icon, price and ownership
/// flag.
/// </summary>
[System.Serializable]
public class Weapons
{
	public bool foldOut;
	public string thisName;
	public UnityEngine.GameObject prefab;
	public string discription;
	public UnityEngine.Texture2D icon;
	public bool owned;
	public int price;
	public Weapons()
	{
		thisName = @"New Weapon";
		discription = string.Empty;
	}
}
