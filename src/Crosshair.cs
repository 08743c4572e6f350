using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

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
			crosshair = new Texture2D[Extensions.get_length(returnedCrosshairGUI)];
		}
		for (int i = 0; returnedCrosshairGUI != null && i < Extensions.get_length(returnedCrosshairGUI); i++)
		{
			Texture2D[] array = crosshair;
			int index = i;
			object obj = returnedCrosshairGUI[i];
			array[index] = (Texture2D)(obj as Texture2D ?? RuntimeServices.Coerce(obj, typeof(Texture2D)));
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
