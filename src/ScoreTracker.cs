/*
 * Keeps kill, death and objective scores for a networked match. AddKill, AddDeath and
 * AddObjectivePoints raise this player's own counters, publish them as Photon custom properties
 * and send an RPC to all clients. The RPC handlers update the named entry in gameSetup.playerList,
 * and most of them then recount team totals in ComputeTeamStats. Money and XP are static, so every
 * instance shares them. TranslateXP turns an XP total into a level.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
public class ScoreTracker : MonoBehaviour{
	
	public int totalMarineKills;
	public int totalMarineDeaths;
	public int totalMarineObjectivePoints;
	
	public int totalInsurgentKills;
	public int totalInsurgentDeaths;
	public int totalInsurgentObjectivePoints;
		
	private PhotonView photonView;
	private GameRules gameRules;
	private GameSetup gameSetup;
	private PlayerGUI playerGUI;
	
	public PlayerControl playerControl;
	
	public int localKills;
	public int localDeaths;
	public int localObjectivePoints;
	public static int localXP;
	public static int localMoney;
	private PhotonPlayer thisPlayer;
		
	public virtual void Awake(){
		
		// Without a Rules object, Awake returns here and leaves photonView, gameSetup and
		// playerStats unset for the other methods.
		if(GameObject.Find("Rules") != null)
			gameRules = (GameRules)GameObject.Find("Rules").GetComponent(typeof(GameRules));
			else
			return;
		playerGUI = (PlayerGUI)GetComponent(typeof(PlayerGUI));

	 	photonView = PhotonView.Get(this);

		gameSetup = (GameSetup)GetComponent(typeof(GameSetup));
		// playerStats always holds the same three keys, so each SetCustomProperties call sends the
		// full set.
		playerStats = new Hashtable();
		playerStats.Add("kills", 0);
		playerStats.Add("deaths", 0);
		playerStats.Add("objectivePoints", 0);
		
	}
	
	public virtual IEnumerator FakeKills(){
		while (true) {
			if(!playerControl){
				yield return null;
			}
			else{
				if(Random.Range(0, 20) > 16){
					playerControl.playerHud.StartCoroutine(playerControl.playerHud.GotHeadshot());

				}
										
				AddKill("CombatExtreme", 1);					
				yield return new WaitForSeconds(4 * Random.value);
			}
		}
	}
	
	public virtual void AddKill(string name, int team){			
		// The RPC goes to all clients, this one included, so the shared player list changes
		// through AddToKills rather than directly.
		photonView.RPC("AddToKills",PhotonTargets.All, name, team);
		AddMoney(50);
		AddXP(name, 50);
		playerControl.playerHud.DisplayXP();
		localKills++;
		playerStats["kills"] = localKills;
		PhotonNetwork.player.SetCustomProperties(playerStats);
	}
	
	public virtual void AddDeath(string name, int team){
		photonView.RPC("AddToDeaths", PhotonTargets.All, name, team);
		localDeaths++;
		playerStats["deaths"] = localDeaths;
		PhotonNetwork.player.SetCustomProperties(playerStats);
				
	}
	
	public virtual void DestroyedObjective(string name, int pts, int team){
		// Points for a destroyed objective go to the other team: team 1 credits team 2 and team 2
		// credits team 1. Type 1 keeps the flags from being reset.
		if(team == 1)
			AddObjectivePoints(name, pts, 2, 1);
		else if(team == 2)
			AddObjectivePoints(name, pts, 1, 1);
		
		AchievementManager.ComCenterDestroy();
	}
	
	public virtual void AddObjectivePoints(string name, int pts, int team, int type){
		
		photonView.RPC("AddToObjectivePoints",PhotonTargets.All, name, pts, team, type);
		localObjectivePoints += pts;
		playerStats["objectivePoints"] = localObjectivePoints;
		PhotonNetwork.player.SetCustomProperties(playerStats);
			
	}				
	
	public virtual void CapFlag(string name, int team){
		AddObjectivePoints(name, 1, team, 0);
		
		// Three objective points for the capturing team end the round for all clients.
		if(team == 1){
			if(totalMarineObjectivePoints >= 3)
				gameRules.photonView.RPC("EndRound",PhotonTargets.All);			
		}
		else if(team == 2){
			if(totalInsurgentObjectivePoints >= 3)
				gameRules.photonView.RPC("EndRound",PhotonTargets.All);
		}
		
		AchievementManager.CapFlag();
	
	}
	
	public virtual void AddMoney(int money){
		AchievementManager.AddMoney(money);
		localMoney += money;
	}
		
	public virtual void AddXP(string name, int xp){
		AchievementManager.AddXP(xp);
		localXP += xp;
		
		// Only the first player whose name matches gets the XP.
		foreach(var player in gameSetup.playerList){
			if(player.name == name){
				player.xp += xp;
				break;
			}
		}
		
	}
	
	public Hashtable playerStats;
	[RPC]
	public virtual void AddToKills(string name, int team, PhotonMessageInfo info){
			foreach(var player in gameSetup.playerList){
			if(player.name == name){
				player.kills += 1;
				// Team 0 raises only the player's own count and skips the team recount.
				if(team != 0)
					StartCoroutine(ComputeTeamStats());
				break;
			}
		}	
		gameSetup.KillsDesc();
	}
	
	[RPC]
	public virtual void AddToDeaths(string name, int team, PhotonMessageInfo info){
		foreach(var player in gameSetup.playerList){
			if(player.name == name){
				player.deaths += 1;
				break;
			}
		}
	}
	
	[RPC]
	public virtual void AddToObjectivePoints(string name, int pts, int team, int type, PhotonMessageInfo info){
		foreach(var player in gameSetup.playerList){
			if(player.name == name){
				player.objectivePoints += pts;
				if(team != 0)
					StartCoroutine(ComputeTeamStats());
				break;
			}
		}	
		// The team total takes the points at once (the recount comes frames later): a round that
		// they end reads it in this frame.
		if(team == 1)
			totalMarineObjectivePoints += pts;
		else if(team == 2)
			totalInsurgentObjectivePoints += pts;
		if(type == 0)
			gameSetup.ResetFlags();
	}
	
	public virtual IEnumerator ComputeTeamStats(){
		// The recount waits one frame, then one more for each player, so with 10 players the
		// totals change 11 frames later. They are written only at the end, so partial sums never
		// show.
		yield return null;
		int tempMarineKills = 0;
		int tempMarineDeaths = 0;
		int tempMarineObjectivePoints = 0;
				
		int tempInsurgentKills = 0;
		int tempInsurgentDeaths = 0;
		int tempInsurgentObjectivePoints = 0;
		
		foreach(var player in gameSetup.playerList){
			if(player.team == 1){
				tempMarineKills += player.kills;
				tempMarineDeaths += player.deaths;
				tempMarineObjectivePoints += player.objectivePoints;				
			}	
			else if(player.team == 2){
				tempInsurgentKills += player.kills;
				tempInsurgentDeaths += player.deaths;
				tempInsurgentObjectivePoints += player.objectivePoints;				
			}
			yield return null;
		}
		
		totalMarineKills = tempMarineKills;
		totalInsurgentKills = tempInsurgentKills;
		
		totalMarineDeaths = tempMarineDeaths;
		totalInsurgentDeaths = tempInsurgentDeaths;
		
		totalMarineObjectivePoints = tempMarineObjectivePoints;
		totalInsurgentObjectivePoints = tempInsurgentObjectivePoints;
	}
	
	public static int TranslateXP(int totalXP){
				int nextLevelXP = 1250;
					int level = 1;				
					while(true){
									// Each new threshold is 2.5 times the one before, up to level
									// 27. Example: with 2000 XP, 1250 is passed and the threshold
									// becomes 1250 + 1875 = 3125. 2000 is below that, so level 2
									// is returned and 3125 is stored as experienceToLevel.
									if(totalXP >= nextLevelXP && level != 27){
										nextLevelXP = (int)(nextLevelXP + (nextLevelXP * 1.5f));
										level++;
									}
									else{
										AchievementManager.experienceToLevel = nextLevelXP;
										break;
									}
					}		
			return level;
	}
	
	public virtual void Main (){}
}
