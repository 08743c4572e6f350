/*
 * Marks a spawn point as occupied while objects are inside its trigger, tracked by their root
 * transforms. A point that is not permanent can be taken over by the team of a player who enters
 * it. Awake drops the point onto the ground below it. Start waits for the Rules object to learn
 * whether the mode is Deathmatch or Last Man Standing, where no takeover happens.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Spawnpoint : MonoBehaviour{
	
	public bool occupied;
	public UnityScript.Lang.Array occupiedArray = new UnityScript.Lang.Array();
	public bool permanent = true;
	public bool canSpawn = true;
	public int team;
	public GameRules gameRules;
	private bool isDM;
	private PhotonView photonView;
	
	public virtual void Awake () {
		photonView = PhotonView.Get(this);
		if(permanent){
			if(team == 0)
				Debug.LogError("WARNING! Fail spawnpoint detected.");
		}
		
		RaycastHit _hit;
		// The mask -257 equals ~256, every layer but layer 8; the ray reaches up to 1000 units
		// down.
		if(Physics.Raycast(transform.position, -Vector3.up, out _hit, 1000, -257)){
			transform.position = _hit.point;
		}		
	}
	
	public virtual IEnumerator Start(){	
		while(true){	
			if(GameObject.Find("Rules") != null)
				gameRules = (GameRules)GameObject.Find("Rules").GetComponent(typeof(GameRules));
			yield return null;		
			if(gameRules){
				break;
			}
		}
		
		if(gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding){
			isDM = true;
		}
		
	}
	
	public virtual void OnTriggerEnter(Collider collider){
		var _root = ((Transform)collider.GetComponent(typeof(Transform))).root; 
		CheckArray(true, _root);
		if(occupiedArray.Count > 0  && !occupied) 
			occupied = true;
			
		if(permanent)
			return;
		
		if(!PhotonNetwork.isMasterClient)
			return;
			
		PlayerControl _player = (PlayerControl)_root.GetComponent(typeof(PlayerControl));
		// Only the master client changes the team, and it sends the team to all clients even when
		// it is unchanged.
		if(!isDM && _player){
			if(team != _player.team && _player.team != 0){
				team = _player.team;
			}
			photonView.RPC("UpdateThisTeam", PhotonTargets.All, team);			
		}
		
	}
	public virtual void OnTriggerExit(Collider collider){
		var _root = ((Transform)collider.GetComponent(typeof(Transform))).root; 
		CheckArray(false, _root);
		if(occupiedArray.Count <= 0 && occupied)
			occupied = false;
	}
	
	/// <summary>
	/// A root is added only if it is not already listed, and only its first match is removed;
	/// occupied clears once the list is empty.
	/// </summary>
	public virtual void CheckArray(bool add, Transform tar){		
		for(int i=0; i<occupiedArray.Count;i++){	
			if(add != true && tar == (Transform)occupiedArray[i] ){
				occupiedArray.RemoveAt(i);
				return;
			}
			else if (add == true && tar == (Transform)occupiedArray[i])
				return;
		}

		if(add == true){
			occupiedArray.Add(tar);
		}		
	}
	
	[RPC]
	public virtual void UpdateThisTeam(int t){
		team = t;
	}
	
	public virtual void OnDrawGizmos () {
		// The editor icon shows team 1, team 2, or any other team.
		if(team == 1)
			Gizmos.DrawIcon (transform.position, "mWaypoint.tif");
		else if(team == 2)
			Gizmos.DrawIcon (transform.position, "iWaypoint.tif");
		else
			Gizmos.DrawIcon (transform.position, "nWaypoint.tif");

	}
	
	public virtual void Main (){}
	
}
