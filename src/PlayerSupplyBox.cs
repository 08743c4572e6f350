/*
 * Supply zone that tracks the players inside its trigger in playerArr. Ammo boxes run a coroutine
 * that, every updateTick seconds, gives each tracked PlayerWeapons resourcesToGive ammo. Health
 * boxes only mark a tracked Health as beingHealed on entry and clear the flag on exit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerSupplyBox : MonoBehaviour
{
	public int team;
	public string owner;
	public SupplyType supplyType;
	public float updateTick = 1f;
	public float resourcesToGive = 10;
	public UnityScript.Lang.Array playerArr = new UnityScript.Lang.Array();
	private Transform myTransform;
	private bool isAmmo;
	private bool isHealth;
	public virtual void Awake ()
	{
		myTransform = GetComponent(typeof(Transform)) as Transform;
		if (supplyType == SupplyType.Ammo)
			isAmmo = true;
		else if (supplyType == SupplyType.Health)
			isHealth = true;
	}

	public virtual void Start ()
	{
		if (isAmmo)
			StartCoroutine(ResourceUpdate());
	}

	public virtual IEnumerator ResourceUpdate ()
	{
					while (true)
			{
				yield return new WaitForSeconds(updateTick);
				GiveResources();
			}
	}

	public virtual void GiveResources ()
	{
		for (int i = 0; i < 	playerArr.length; i++)
		{
			// Entries whose component was destroyed are skipped.
			if (isAmmo && 	(UnityEngine.Object)playerArr[i] != null)
			{
				 ((PlayerWeapons)playerArr[i]).GiveAmmo(resourcesToGive);
				Debug.DrawLine(myTransform.position, 	((Component)playerArr[i]).transform.position, Color.red);
			}
		}
	}

	public virtual void OnTriggerEnter ( Collider col )
	{
		// The root is used so a collider on any child part maps to the same player.
		CheckArray(true, col.transform.root);
	}

	public virtual void OnTriggerExit ( Collider col )
	{
		CheckArray(false, col.transform.root);
	}

	public virtual void CheckArray ( bool shouldAdd , Transform player )
	{
		for (int i = 0; i < 	playerArr.length; i++)
		{
			if (	(UnityEngine.Object)playerArr[i] == null)
			{
				continue;
			}
			else if (	((Component)playerArr[i]).transform == player)
			{
				if (!shouldAdd)
				{
					if (isHealth)
					{
						 ((Health)playerArr[i]).beingHealed = false;
					}
					 // Removal breaks out of the loop at once, because the indices shift after
					 // RemoveAt.
					 playerArr.RemoveAt(i);
					Debug.Log("Removed " + player.gameObject.name + " from supply array.");
					break;
				}
				else
					return;
			}
		}
		if (shouldAdd)
		{
			if (isAmmo)
				 playerArr.Push(player.GetComponent(typeof(PlayerWeapons)) as PlayerWeapons);
			else if (isHealth)
			{
				   // Push returns the new length, so index - 1 is the element just appended.
				   int index =  playerArr.Push(player.GetComponent(typeof(Health)) as Health);
				  if ((UnityEngine.Object)playerArr[index - 1] != null)
				  	((Health)playerArr[index - 1]).beingHealed = true;
				
			}
			Debug.Log("Added " + player.gameObject.name + " to supply array.");
		}
	}

}
