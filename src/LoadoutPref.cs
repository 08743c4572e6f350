/*
 * Serializable record of a named loadout with three integer selections.
 */
using UnityEngine;
using System;

[Serializable]
public class LoadoutPref
{
	public string loadoutName;
	public int loadoutPrimary;
	public int loadoutSecondary;
	public int loadoutEquipment;
	public LoadoutPref ()
	{
	}
}
