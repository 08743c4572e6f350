/*
 * Marks a team objective. In Destroy mode it can be armed over the network, pulses a light and
 * plays sound while armed, and counts down to an explosion that destroys it through its Health.
 * ObjectiveArmed starts the effects, but StartBomb has to be started separately. OnGUI draws a
 * friendly or enemy icon over the objective while it is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Objective : MonoBehaviour
{
	public int team;
	public float sdBombTime = 30f;
	GameObject explosion;
	Health health;
	public ObjectiveType objectiveType;
	public PlayerPickup playerPickup;
	bool isArmed;
	Transform myTransform;
	public PhotonView photonView;
	Light myLight;
	bool up;
	bool down;
	Transform guiPosition;
	public Texture2D friendlyTex;
	public Texture2D enemyTex;
	PlayerGUI playerGUI;
	bool canSee;
	Camera cam;
	MeshRenderer thisRenderer;
	AudioSource audioSource;
	void Awake ()
	{
		cam = Camera.main;
		photonView = PhotonView.Get(this);
		playerGUI = (PlayerGUI) GameObject.Find("Global").GetComponent(typeof(PlayerGUI));
		thisRenderer = (MeshRenderer) GetComponentInChildren(typeof(MeshRenderer));
		myTransform = (Transform)GetComponent(typeof(Transform));
		guiPosition = myTransform.Find("Center");
		// Only Destroy objectives get audio, health, pickup, light and explosion; ArmedEffects,
		// StartBomb and Explode depend on them.
		if (objectiveType == ObjectiveType.Destroy)
		{
			audioSource = (AudioSource)GetComponent(typeof(AudioSource));
			GetHealthComponent();
			GetPickupComponent();
			myLight = (Light)GetComponentInChildren(typeof(Light));
			explosion = (GameObject) Resources.Load("ComCenterExplosion");
		}
	}

	public void GetPickupComponent ()
	{
		playerPickup = (PlayerPickup)GetComponent(typeof(PlayerPickup));
		// The pickup and the health are given the objective's team.
		playerPickup.team = team;
	}

	public void GetHealthComponent ()
	{
		health = (Health)GetComponent(typeof(Health));
		health.team = team;
	}

	[RPC]
	public void ObjectiveArmed ()
	{
		isArmed = true;
		playerPickup.isArmed = true;
		StartCoroutine(ArmedEffects());
	}

	public IEnumerator StartBomb ()
	{
		float thisBombTime = sdBombTime;
		while (isArmed)
		{
			yield return new WaitForSeconds(1f);
			// With sdBombTime 30, it explodes after 30 one-second waits unless isArmed is cleared
			// first.
			thisBombTime = thisBombTime - 1f;
			if (thisBombTime <= 0f)
			{
				// Every client spawns the explosion, and the instance running the countdown then
				// applies the damage.
				photonView.RPC("Explode", PhotonTargets.All, new object[0]);
				health.ApplyDamage(100001f, myTransform, PhotonNetwork.playerName, 0f, false);
				yield break;
			}
		}
	}

	[RPC]
	public void Explode ()
	{
		Instantiate(explosion, myLight.transform.position, Quaternion.identity);
		// Exploding also disarms, which ends the ArmedEffects loop.
		ObjectiveDisarmed();
	}

	[RPC]
	public void ObjectiveDisarmed ()
	{
		isArmed = false;
		playerPickup.isArmed = false;
	}

	public IEnumerator ArmedEffects ()
	{
		up = true;
		audioSource.Play();
		while (isArmed)
		{
			if (up)
			{
				// The range rises by 1 each frame up to 30, then falls back to 0, and repeats
				// while armed.
				myLight.range = myLight.range + 1f;
				if (myLight.range >= 30f)
				{
					up = false;
					down = true;
				}
			}
			else if (down)
			{
				myLight.range = myLight.range - 1f;
				if (myLight.range <= 0f)
				{
					up = true;
					down = false;
				}
			}
			yield return null;
		}
		audioSource.Stop();
		myLight.range = 0f;
	}

	void OnBecameVisible ()
	{
		canSee = true;
	}

	void OnBecameInvisible ()
	{
		canSee = false;
	}

	void OnGUI ()
	{
		// The icon appears only when the player has a team, the renderer is on screen, and no
		// selection menu is open.
		if (GameSetup.team != 0 && canSee && !playerGUI.weaponSelect && !playerGUI.pickTeam && cam)
		{
			Vector3 screenPos = cam.WorldToScreenPoint(guiPosition.position);
			// GUI y runs downward, so the screen y is flipped using Screen.height.
			Rect rect = new Rect(screenPos.x - 32f, Screen.height - (screenPos.y - 15f), 42, 42);
			if (team == GameSetup.team)
			{
				GUI.DrawTexture(rect, friendlyTex, ScaleMode.ScaleAndCrop, true, 0f);
			}
			else
			{
				GUI.DrawTexture(rect, enemyTex, ScaleMode.ScaleAndCrop, true, 0f);
			}
		}
	}

}
