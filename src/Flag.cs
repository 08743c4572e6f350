/*
 * A capture-the-flag flag whose pickups, drops and returns are started locally and then sent to
 * all clients as buffered RPCs. Each Sync method applies the state change. While the flag is
 * carried, a coroutine moves it behind the carrier every frame. Before each new buffered state
 * call, the master is asked to clear this view's buffered RPCs, so players who join later should
 * mainly receive the latest state. OnGUI draws a team-specific marker over the flag for players
 * who have chosen a team.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Flag : MonoBehaviour {

	public float distanceMod = 0.25f; //distance to shift position from target (local forward)
	public bool atBase = true;
	public int team;
	
	public string pickedUpBy; //intial target name
	public Transform pickedUpTarget; //the transform to follow
	public PlayerControl playerControl;
	public bool isPickedUp = false;
	
	public Transform pole;
	public Transform guiPosition;
	private MeshRenderer thisRenderer;
	
	public Texture2D friendlyTex;
	public Texture2D enemyTex;
	public Texture2D returnTex;
	public Texture2D escortTex;
	
	public PhotonView photonView;
	public bool canSee = true;
	
	private Camera cam;
	private InteractiveCloth cloth;
	
	private Transform myTransform;
	private PlayerGUI playerGUI;
	
	private Vector3 startingPosition;
	private Quaternion startingRotation;

	public virtual void Awake () {
		cam = Camera.main;
		cloth = (InteractiveCloth)GetComponentInChildren(typeof(InteractiveCloth));
		playerGUI = (PlayerGUI)GameObject.Find("Global").GetComponent(typeof(PlayerGUI));
		photonView = PhotonView.Get(this);
		myTransform = (Transform)GetComponent(typeof(Transform));
		thisRenderer = (MeshRenderer)GetComponentInChildren(typeof(MeshRenderer));
		startingPosition = myTransform.position;
		startingRotation = myTransform.rotation;
	}
	
	[RPC] public virtual void AskMasterToCleanUp () {
		// Removes every buffered RPC on this view, which clears the earlier pickup, drop or return
		// calls.
		PhotonNetwork.RemoveRPCs(photonView);
	}
	
	public virtual void PickedUp (string name, Transform target, PlayerControl playerScript) {
		photonView.RPC("AskMasterToCleanUp", PhotonTargets.MasterClient);
		photonView.RPC("SyncPickUp", PhotonTargets.AllBuffered, name);
		playerGUI.photonView.RPC("ChatFlagPickedUp", PhotonTargets.All, name, team);
	}
	
	[RPC] public virtual void SyncPickUp (string name) {
		// Ignores a second pickup while the flag is already carried, for example from a replayed
		// buffered call.
		if (!isPickedUp) {
			pickedUpBy = name;
			// The carrier is found by its GameObject name, so the name sent by PickedUp must match
			// a scene object exactly.
			pickedUpTarget = (Transform)GameObject.Find(pickedUpBy).GetComponent(typeof(Transform));
			playerControl = (PlayerControl)pickedUpTarget.GetComponent(typeof(PlayerControl));
			atBase = false;
			isPickedUp = true;
			// The collider is turned off so the carried flag cannot be touched again. Drop and
			// return turn it back on after 2.51 seconds.
			myTransform.collider.enabled = false;
			playerControl.hasFlag = true;
			StartCoroutine(ChasePosition(pickedUpTarget));
		}
	}
	
	public virtual IEnumerator ChasePosition (Transform tar) { //Coroutine for following the player
		while ( isPickedUp ) {
			if (tar == null) {
				// If the carrier is destroyed, the master drops the flag where it last was.
				if (PhotonNetwork.isMasterClient)
					Drop(true);
				yield break;
			}
			// With distanceMod 0.25, the flag sits 0.25 units behind the carrier along its local
			// forward axis.
			Vector3 newPosition = tar.position - tar.forward * distanceMod;
			myTransform.position = newPosition;
			yield return null;
		}
	}
	
	public virtual void Drop (bool lostTarget) {
		photonView.RPC("AskMasterToCleanUp", PhotonTargets.MasterClient);
		Debug.Log(pickedUpBy);
		playerGUI.photonView.RPC("ChatFlagDropped", PhotonTargets.All, pickedUpBy, team);
		// The drop point is this client's current flag position, so every client places the flag
		// at that spot.
		photonView.RPC("SyncDrop", PhotonTargets.AllBuffered, myTransform.position);
	}
	
	[RPC] public virtual IEnumerator SyncDrop (Vector3 dPos) {
		Debug.Log("Drop synced to position "+dPos);
		isPickedUp = false;
		atBase = false;
		myTransform.position = dPos;
		yield return new WaitForSeconds( 2.51f );
		myTransform.collider.enabled = true;
	}
	
	public virtual void ReturnToBase (bool isCap) {
		photonView.RPC("AskMasterToCleanUp", PhotonTargets.MasterClient);
		// isCap suppresses the chat message when the return comes from a capture.
		if (!isCap) playerGUI.photonView.RPC("ChatFlagReturned", PhotonTargets.All, PhotonNetwork.playerName, team);
		photonView.RPC("SyncReturnToBase", PhotonTargets.AllBuffered);
	}
	
	[RPC] public virtual IEnumerator SyncReturnToBase () {
		isPickedUp = false;
		if (playerControl != null) {
			playerControl.hasFlag = false;
		}
		// Clears the carrier references after hasFlag is reset, so the former carrier no longer
		// counts as holding the flag.
		pickedUpBy = string.Empty;
		pickedUpTarget = null;
		if (playerControl != null) {
			playerControl = null;
		}
		myTransform.parent = null;
		// Restores the position and rotation that Awake saved.
		myTransform.position = startingPosition;
		myTransform.rotation = startingRotation;
		atBase = true;
		yield return new WaitForSeconds (2.51f);
		myTransform.collider.enabled = true;
	}
	
	public virtual void OnBecameVisible () {
		canSee = true;
	}
	
	public virtual void OnBecameInvisible () {
		canSee = false;
	}
	
	public virtual void OnGUI () {
		// The marker is drawn only when the player has a team, the flag is on screen, and neither
		// the weapon nor the team picker is open.
		if (GameSetup.team != 0) if (canSee && !playerGUI.weaponSelect && !playerGUI.pickTeam && cam != null) {
			Vector3 flagPos = cam.WorldToScreenPoint(guiPosition.position);
			// Screen y counts up from the bottom while GUI y counts down from the top, so it is
			// flipped. For example, flagPos (400, 300) on a 600-pixel-high screen gives a 42×42
			// rect at (384, 315).
			Rect txtPos = new Rect(flagPos.x-16, Screen.height - (flagPos.y-15), 42, 42);
			// On your own team, the flag shows the friendly icon at base and the return icon
			// elsewhere. For the enemy flag, it shows the escort icon when carried and the enemy
			// icon otherwise.
			if (team == GameSetup.team) {
				if (atBase) GUI.DrawTexture(txtPos, friendlyTex, ScaleMode.ScaleAndCrop, true);
				else GUI.DrawTexture(txtPos, returnTex, ScaleMode.ScaleAndCrop, true);
			}
			else {
				if (isPickedUp) GUI.DrawTexture(txtPos, escortTex, ScaleMode.ScaleAndCrop, true);
				else GUI.DrawTexture(txtPos, enemyTex, ScaleMode.ScaleAndCrop, true);
			}
		}
	}

}
