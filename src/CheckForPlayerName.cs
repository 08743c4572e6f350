/*
 * Loads the saved player name from PlayerPrefs at Start and, when none is stored, asks the
 * ButtonControl on the same object for a new name.
 */
using System;
using System.Text;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class CheckForPlayerName : MonoBehaviour
{
	public string photonName;
	private ButtonControl buttonControl;
	
	public virtual void Awake ()
	{
		buttonControl = (ButtonControl)GetComponent(typeof(ButtonControl));
	}
	
	public virtual void Start ()
	{
		photonName = PlayerPrefs.GetString("playerName","noName");
		// "noName" is the default returned when no key exists.
		if (photonName == "noName")
			buttonControl.AskForNewName();
	}
	
	public virtual void Main ()
	{
	}
}
