using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on the player root and holds the player's three weapon slots: 0 primary, 1 secondary,
/// 2 equipment. The fields describing the shown weapon (weaponType, reloadMode, scopedWeapon,
/// scopePower) are written by PlayerGun.EnableWeapon; hasAmmo follows the selected gun.
/// </summary>
[System.Serializable]
public class PlayerWeapons : MonoBehaviour
{
	public PlayerGun[] weapons;
	public int selectedWeapon;
	public WeaponType weaponType;
	public ReloadMode reloadMode;
	public bool scopedWeapon;
	// Read by PlayerCamera.LerpFOV as the scoped field of view; 60 is the unscoped view.
	public float scopePower = 60;
	public bool scoped;
	public bool hasAmmo;
	public bool firing;
	public int equipmentAmmo;
	// Claymores, C4 and supply boxes this player has put down.
	public List<GameObject> activeEquipment = new List<GameObject>();
	public PlayerGUI playerGUI;
	public Transform handBone;
	public Transform backBone;
	public AudioClip cookSound;
	private PlayerControl playerControl;
	private PhotonView photonView;

	public virtual void Awake()
	{
		// Allocated here so the HUD and camera can index the slots before the first spawn.
		weapons = new PlayerGun[3];
		photonView = PhotonView.Get(this);
		playerControl = (PlayerControl)GetComponent(typeof(PlayerControl));
		GameObject global = GameObject.Find("Global");
		if (global != null)
			playerGUI = (PlayerGUI)global.GetComponent(typeof(PlayerGUI));
	}

	public virtual void Update()
	{
		PlayerGun gun = SelectedGun();
		hasAmmo = gun != null && gun.hasAmmo;
	}

	private PlayerGun SelectedGun()
	{
		if (weapons == null || selectedWeapon < 0 || selectedWeapon >= weapons.Length)
			return null;
		return weapons[selectedWeapon];
	}

	/// <summary>
	/// First spawn: creates the chosen prefabs on the network, one a slot, and shows slot 0.
	/// positionInArray holds each weapon's index in GunManager's catalogue for its slot.
	/// </summary>
	public virtual void SetWeapons(GameObject[] newWeapons, int[] positionInArray)
	{
		for (int i = 0; i < weapons.Length && i < newWeapons.Length; i++)
		{
			RemoveWeapon(i);
			if (newWeapons[i] != null)
				CreateWeapon(i, newWeapons[i], positionInArray[i]);
		}
		firing = false;
		selectedWeapon = 0;
		SelectWeapon(0, 1);
	}

	/// <summary>
	/// Respawn or purchase: every slot gets a fresh copy of the chosen prefab, so all ammo is full.
	/// </summary>
	public virtual void UpdateWeapons(GameObject[] newWeapons, int[] positionInArray)
	{
		SetWeapons(newWeapons, positionInArray);
	}

	public virtual void ClearWeapons()
	{
		// On the owner's death the guns stay for DeathReset (Health calls it next), which resets
		// and removes them.
		if (photonView.isMine && playerControl.health.dead)
			return;
		for (int i = 0; i < weapons.Length; i++)
			RemoveWeapon(i);
		firing = false;
		hasAmmo = false;
	}

	/// <summary>
	/// Shows the weapon in slot, or, when that slot is empty or out of ammo, the next one with ammo
	/// stepping by dir (1 forward, -1 back). With no ammo anywhere the first filled slot is used.
	/// </summary>
	public virtual void SelectWeapon(int slot, int dir)
	{
		int target = FindSlot(slot, dir, true);
		if (target < 0)
			target = FindSlot(slot, dir, false);
		if (target < 0)
			return;
		PlayerGun old = SelectedGun();
		if (old != null && selectedWeapon != target)
			old.EnableWeapon(false, false);
		selectedWeapon = target;
		PlayerGun gun = weapons[target];
		hasAmmo = gun.hasAmmo;
		gun.EnableWeapon(true, false);
	}

	public virtual void ScrollSelection(float amount)
	{
		int dir = amount > 0 ? 1 : -1;
		SelectWeapon(Wrap(selectedWeapon + dir), dir);
	}

	public virtual void Fire(float startCookTime)
	{
		PlayerGun gun = SelectedGun();
		if (gun == null || !gun.canFire)
			return;
		// An empty magazine only clicks, and the gun never clears this flag for a click.
		if (!gun.reloading && !(startCookTime == 0 && gun.clipSize == 0))
			firing = true;
		gun.StartCoroutine(gun.DoFireStuff(startCookTime));
	}

	public virtual void Reload()
	{
		PlayerGun gun = SelectedGun();
		if (gun != null)
			gun.StartCoroutine(gun.Reload());
	}

	public virtual IEnumerator PullOut()
	{
		if (playerControl == null)
			yield break;
		if (selectedWeapon == 0)
			playerControl.PullOutPrimary();
		else if (selectedWeapon == 1)
			playerControl.PullOutSecondary();
		else
			playerControl.PullOutEquipment();
	}

	public virtual void PlayCookSound()
	{
		PlayerGun gun = SelectedGun();
		if (gun == null || cookSound == null)
			return;
		PlaySound playSound = (PlaySound)gun.GetComponent(typeof(PlaySound));
		if (playSound != null)
			playSound.PlayThis(cookSound);
	}

	public virtual void EnableActiveWeapon()
	{
		PlayerGun gun = SelectedGun();
		if (gun != null)
			gun.EnableWeapon(true, true);
	}

	public virtual void DisableActiveWeapon()
	{
		PlayerGun gun = SelectedGun();
		if (gun != null)
			gun.EnableWeapon(false, true);
	}

	public virtual void SetWeaponsLayers(int layer)
	{
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i] != null)
				SetLayer(weapons[i].transform, layer);
		}
	}

	public virtual void DeathReset()
	{
		firing = false;
		scoped = false;
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i] != null)
				weapons[i].DeathReset();
			RemoveWeapon(i);
		}
	}

	/// <summary>
	/// Leaves a pickup of the held weapon behind, when it is marked to drop on death. Only the
	/// owner's copy drops, since the pickup is created on the network.
	/// </summary>
	public virtual void DropWeapon()
	{
		if (photonView == null || !photonView.isMine)
			return;
		PlayerGun gun = SelectedGun();
		if (gun != null && gun.dropOnDie && gun.pickUpVersion != null)
		{
			gun.DropWeapon();
			RemoveWeapon(selectedWeapon);
		}
	}

	/// <summary>
	/// Takes a picked-up weapon into slot: positionInArray indexes GunManager's catalogue for that
	/// slot, clipSize and clips are the ammo left in it. The weapon it replaces is dropped.
	/// </summary>
	public virtual void SwapWeapon(int slot, int positionInArray, int clipSize, int clips)
	{
		Weapons[] catalogue = Catalogue(slot);
		if (catalogue == null || positionInArray < 0 || positionInArray >= catalogue.Length)
			return;
		if (catalogue[positionInArray] == null || catalogue[positionInArray].prefab == null)
			return;
		PlayerGun old = weapons[slot];
		if (old != null && old.pickUpVersion != null)
			old.DropWeapon();
		RemoveWeapon(slot);
		PlayerGun gun = CreateWeapon(slot, catalogue[positionInArray].prefab, positionInArray);
		gun.clipSize = clipSize;
		gun.clips = clips;
		gun.hasAmmo = clipSize > 0 || clips > 0;
		gun.fullAmmo = gun.CurrentTotalAmmo() >= gun.MaxAmmo();
		SelectWeapon(slot, 1);
	}

	/// <summary>
	/// Called by a supply box each tick: gives the primary and secondary that many clips.
	/// </summary>
	public virtual void GiveAmmo(float amount)
	{
		for (int i = 0; i < 2; i++)
		{
			if (weapons[i] != null)
				weapons[i].GiveAmmo((int)amount);
		}
	}

	private PlayerGun CreateWeapon(int slot, GameObject prefab, int positionInArray)
	{
		Transform holder = handBone != null ? handBone : transform;
		GameObject newWeapon = PhotonNetwork.Instantiate(prefab.name, holder.position, holder.rotation, 0);
		// The gun must be under the player before Settings, which looks up the player's scripts
		// through its root.
		newWeapon.transform.parent = holder;
		PlayerGun gun = (PlayerGun)newWeapon.GetComponent(typeof(PlayerGun));
		gun.positionInArray = positionInArray;
		weapons[slot] = gun;
		gun.Settings();
		return gun;
	}

	private void RemoveWeapon(int slot)
	{
		PlayerGun gun = weapons[slot];
		weapons[slot] = null;
		if (gun == null)
			return;
		if (gun.photonView != null && gun.photonView.isMine)
			PhotonNetwork.Destroy(gun.gameObject);
		else
			Destroy(gun.gameObject);
	}

	private int FindSlot(int slot, int dir, bool needAmmo)
	{
		if (dir == 0)
			dir = 1;
		for (int k = 0; k < weapons.Length; k++)
		{
			int i = Wrap(slot + k * dir);
			if (weapons[i] != null && (!needAmmo || weapons[i].hasAmmo))
				return i;
		}
		return -1;
	}

	private int Wrap(int slot)
	{
		return ((slot % 3) + 3) % 3;
	}

	private Weapons[] Catalogue(int slot)
	{
		if (slot == 0)
			return GunManager.primaryWeapons;
		if (slot == 1)
			return GunManager.secondaryWeapons;
		if (slot == 2)
			return GunManager.equipment;
		return null;
	}

	private void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
			SetLayer(child, layer);
	}
}
