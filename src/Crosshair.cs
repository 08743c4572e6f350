/*
 * Loads the crosshair textures from the Crosshair/X resource folder on wake-up and hands that
 * array to the PlayerGUI on the object named Global when Activate is called. Awake must run before
 * Activate. With xHair false, neither the loading nor the handoff happens.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Crosshair : MonoBehaviour
{
	public Texture2D[] crosshair;

	public bool xHair;

	private PlayerGUI playerGUI;

	public Crosshair()
	{
		xHair = true;
	}

	public virtual void Awake()
	{
		playerGUI = (PlayerGUI)GameObject.Find("Global").GetComponent(typeof(PlayerGUI));
		object[] returnedCrosshairGUI = null;
		if (xHair)
		{
			returnedCrosshairGUI = Resources.LoadAll("Crosshair/X", typeof(Texture2D));
			crosshair = new Texture2D[returnedCrosshairGUI.Length];
		}
		for (int i = 0; returnedCrosshairGUI != null && i < returnedCrosshairGUI.Length; i++)
		{
			object loaded = returnedCrosshairGUI[i];
			// Objects that are already Texture2D are cast directly; anything else goes through the
			// Boo runtime coercion.
			crosshair[i] = (Texture2D)(loaded as Texture2D ?? RuntimeServices.Coerce(loaded, typeof(Texture2D)));
		}
	}

	public virtual void Activate()
	{
		if (xHair)
		{
			playerGUI.crosshair = crosshair;
		}
	}

	public virtual void Main()
	{
	}
}
