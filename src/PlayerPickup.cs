/*
 * Drives one world object the local player can use: a dropped weapon to pick up, or an objective
 * to plant or defuse an explosive on, depending on use. The hover methods project the collider
 * centre to screen space and push it, with a prompt, into the shared PlayerGUI. PlayerUse, fed a
 * raycast hit, checks range and then either swaps the weapon and destroys the pickup on every
 * client, or starts a hold-to-interact coroutine that arms or disarms. TellAmmo and TellInfo set
 * dropped-weapon data locally and replicate it to the other clients. Awake must run first, since
 * every other method relies on the camera, HUD and GUI it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PlayerPickup : MonoBehaviour
{
	public int team;
	public bool timedDestroy = false;
	public float destroyDelay = 60.0f;
	public float useDistance = 2.0f;
	public GameObject sdBomb;
	public Use use;
	public PlayerControl useBy;
	public PlayerWeapons useByWeapons;
	public float armTime = 0.0f;
	public float remainingTime;
	public int weaponSlot = 0;
	public int positionInArray = 0;
	public int clipSize;
	public int clips;
	public bool isArmed = false;
	public Objective hitObjective;
	public bool hover = false;
	/// <summary>
	/// Bit mask selecting only physics layer 15 for the ArmCast raycast.
	/// </summary>
	int layerMask = 1<<15;
	private PlayerHUD playerHud;
	private PlayerGUI playerGUI;
	private Camera cam;
	private PlayerCamera playerCamera;
	public PhotonView photonView;
	private Transform myTransform;
	private Vector3 center;
	public string helperText;
	private Vector3 pickUpPosition;
	private MeshRenderer meshRenderer;
	private Color defaultMeshColor;
	public Color hoverColor = new Color(255, 255, 255, 255);
	public virtual void Awake ()
	{
		photonView = PhotonView.Get(this);
		myTransform = GetComponent(typeof(Transform)) as Transform;
		// Awake sets useDistance to 3 whatever value was serialized.
		useDistance = 3f;
		cam = Camera.main;
		playerCamera = cam.GetComponent(typeof(PlayerCamera)) as PlayerCamera;
		playerHud = playerCamera.GetComponent(typeof(PlayerHUD)) as PlayerHUD;
		// The delay is cast to int, so a destroyDelay of 60.7 waits 60 seconds.
		if (timedDestroy)
			StartCoroutine(PhotonDetonate(( int )destroyDelay));
		if (GameObject.Find("Global") != null)
			playerGUI = GameObject.Find("Global").GetComponent(typeof(PlayerGUI)) as PlayerGUI;
		if (use == Use.Arm)
		{
			hitObjective = GetComponent(typeof(Objective)) as Objective;
			helperText = "Hold [F] to plant explosive";
		}
		else
		{
			meshRenderer = GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
			defaultMeshColor = meshRenderer.material.color;
			helperText = "Press [F] to pick up weapon";
		}
		// The collider centre is read by reflection and moved from local to world space; prompts
		// are anchored to this point.
		center = myTransform.TransformPoint((Vector3)collider.GetType().GetProperty("center").GetValue(collider, null));
	}

	public virtual void HoverOver (int t)
	{
		if (use == Use.PickUp)
			meshRenderer.material.color = hoverColor;
		else
		{
			// On an objective, its own team gets the disarm or defend text and returns early; the
			// other team falls through to helperText, the plant prompt set in Awake.
			if (team == t)
			{
				if (isArmed)
				{
					pickUpPosition = cam.WorldToScreenPoint(center);
					playerGUI.pickUpPosition = pickUpPosition;
					playerGUI.helperText = "Hold [F] to disarm explosive";
				}
				else
				{
					pickUpPosition = cam.WorldToScreenPoint(center);
					playerGUI.pickUpPosition = pickUpPosition;
					playerGUI.helperText = "Defend this Communication Center!";
				}
				return;
			}
		}
		pickUpPosition = cam.WorldToScreenPoint(center);
		playerGUI.pickUpPosition = pickUpPosition;
		playerGUI.helperText = helperText;
	}

	public virtual void UpdateScreenPosition ()
	{
		// Recomputed because the object may have moved since Awake.
		center = myTransform.TransformPoint((Vector3)collider.GetType().GetProperty("center").GetValue(collider, null));
		pickUpPosition = cam.WorldToScreenPoint(center);
		playerGUI.pickUpPosition = pickUpPosition;
	}

	public virtual void HoverExit ()
	{
		if (use == Use.PickUp)
			meshRenderer.material.color = defaultMeshColor;
		playerGUI.helperText = string.Empty;
		playerGUI.pickUpPosition = Vector3.zero;
	}

	public virtual IEnumerator PhotonDetonate (int delay)
	{
		yield return new WaitForSeconds(delay);
		HoverExit();
		PhotonNetwork.Destroy(gameObject);
	}

	public virtual void TellAmmo (int cS, int c)
	{
		clipSize = cS;
		clips = c;
		// The sender already holds the values; OthersBuffered also delivers them to players who
		// join later.
		photonView.RPC ("DropWeaponAmmo", PhotonTargets.OthersBuffered, new object[] {cS, c});
	}

	public virtual void TellInfo (int wS, int arrPos)
	{
		weaponSlot = wS;
		positionInArray = arrPos;
		// Slot 0 reads primaryWeapons, 1 secondaryWeapons, and any other value equipment. The clip
		// count shown is whatever clips holds now, so calling TellAmmo first makes it current.
		helperText = "Press [F] to pick up " + (weaponSlot == 0 ? GunManager.primaryWeapons : weaponSlot == 1 ? GunManager.secondaryWeapons : GunManager.equipment)[positionInArray].thisName + "\n" + clips + " clips";
		photonView.RPC ("DropWeaponInfo", PhotonTargets.OthersBuffered, new object[] {wS, arrPos});
	}

	[RPC()]
	public virtual void DropWeaponAmmo (int cS, int c)
	{
		clipSize = cS;
		clips = c;
	}

	[RPC()]
	public virtual void DropWeaponInfo (int wS, int arrPos)
	{
		weaponSlot = wS;
		positionInArray = arrPos;
		helperText = "Press [F] to pick up " + (weaponSlot == 0 ? GunManager.primaryWeapons : weaponSlot == 1 ? GunManager.secondaryWeapons : GunManager.equipment)[positionInArray].thisName + "\n" + clips + " clips";
	}

	public virtual void PlayerUse (PlayerControl pC, PlayerWeapons pW, RaycastHit hit)
	{
		float distanceToHit = Vector3.Distance(pC.transform.position, hit.point);
		// The range is measured from the player's position to the hit point; at or beyond
		// useDistance the call does nothing.
		if (distanceToHit >= useDistance)
			return;
		useBy = pC;
		useByWeapons = pW;
		if (use == Use.PickUp)
		{
			pW.SwapWeapon(weaponSlot, positionInArray, clipSize, clips);
			HoverExit();
			// Detonate runs on all clients, so the pickup disappears everywhere, including here.
			photonView.RPC("Detonate", PhotonTargets.All);
		}
		else
		{
			if (use == Use.Arm)
			{
				// An enemy arms an unarmed objective, and the owning team disarms an armed one;
				// every other combination is ignored.
				if (team != useBy.team && !isArmed)
				{
					StartCoroutine(StartBombArm());
				}
				else
				{
					if (isArmed && team == useBy.team)
					{
						StartCoroutine(StartBombDisarm());
					}
				}
			}
		}
	}

	/// <summary>
	/// Locks the camera and freezes the user's rigidbody, then counts armTime down each frame.
	/// Releasing f aborts; reaching zero while f is still held arms. With armTime 5, f must be held
	/// for about five seconds; with 0, the first frame arms. Both exits unlock the player.
	/// </summary>
	public virtual IEnumerator StartBombArm ()
	{
		playerCamera.cameraLock = true;
		useBy.myRigidbody.isKinematic = true;
		remainingTime = armTime;
		playerHud.StartPlayerInteraction(0f, armTime);
		while (true)
		{
			remainingTime -= Time.deltaTime;
			if (useBy.f == false)
			{
				break;
			}
			if (remainingTime <= 0 && useBy.f == true)
			{
				ArmBomb();
				break;
			}
			yield return null;
		}
		playerCamera.cameraLock = false;
		useBy.myRigidbody.isKinematic = false;
	}

	public virtual RaycastHit ArmCast ()
	{
		Ray ray = cam.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 1.0f));
		RaycastHit hit = default(RaycastHit);
		if (Physics.Raycast(ray, out hit, 15, layerMask))
			return hit;
		return default(RaycastHit);
	}

	public virtual void ArmBomb ()
	{
		Debug.Log("Armed");
		isArmed = true;
		RaycastHit hit = ArmCast();
		// ObjectiveArmed reaches all clients, while the StartBomb coroutine is started only on
		// this client.
		hitObjective.photonView.RPC("ObjectiveArmed", PhotonTargets.All);
		hitObjective.StartCoroutine(hitObjective.StartBomb());
		playerGUI.photonView.RPC("ChatBombArmed", PhotonTargets.All, new object[] {PhotonNetwork.playerName, team});
	}

	public virtual IEnumerator StartBombDisarm ()
	{
		playerCamera.cameraLock = true;
		useBy.myRigidbody.isKinematic = true;
		// Disarming reuses armTime as its hold duration.
		remainingTime = armTime;
		playerHud.StartPlayerInteraction(0f, armTime);
		while (true)
		{
			remainingTime -= Time.deltaTime;
			if (useBy.f == false)
			{
				break;
			}
			if (remainingTime <= 0 && useBy.f == true)
			{
				DisarmBomb();
				break;
			}
			yield return null;
		}
		playerCamera.cameraLock = false;
		useBy.myRigidbody.isKinematic = false;
	}

	[RPC()]
	public virtual void DisarmBomb ()
	{
		// Tells the objective and the chat on every client, crediting the local player's name.
		hitObjective.photonView.RPC("ObjectiveDisarmed", PhotonTargets.All);
		playerGUI.photonView.RPC("ChatBombDisarmed", PhotonTargets.All, new object[] {PhotonNetwork.playerName, team});
	}

	[RPC()]
	public virtual void Detonate ()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

}
