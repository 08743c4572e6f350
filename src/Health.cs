/*
 * Tracks hit points for a networked game object and decides what happens when they run out. Awake
 * caches scene and component references and sets up the object according to deathType. The
 * ApplyDamage overloads and ApplyExplosionDamage lower health and push the new value to every
 * client through the SetHP RPC. On the first drop to zero they set dead, report the kill or death
 * to ScoreTracker and chat, and call Detonate, which runs a death routine chosen by deathType. For
 * an owned ragdoll player with canRespawn, death leads to IdleDeath, which moves to a spawn point,
 * waits and calls Respawn locally and on the other clients.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Health : MonoBehaviour
{
	/// <summary>
	/// Multiplies incoming damage in every damage method; for example, 0.5 turns a hit of 40 into
	/// 20.
	/// </summary>
	public float damageModifier = 1;
	public string playerName;
	/// <summary>
	/// Passed to ScoreTracker and GameRules; for the Replace death type, AskForTeam overwrites it
	/// with the root PlayerControl's team.
	/// </summary>
	public int team;
	/// <summary>
	/// Selects both the setup branch in Awake and the reaction in Detonate.
	/// </summary>
	public Death deathType;
	/// <summary>
	/// For Ragdoll and RagdollAI this is the prefab instantiated at death; for Replace it is a
	/// scene object whose renderer Awake hides and ReplaceWithRenderer shows.
	/// </summary>
	public GameObject replace;
	public GameObject explosion;
	/// <summary>
	/// While set, HealthRegen skips regenDelay and doubles regenSpeed; Detonate clears it.
	/// </summary>
	public bool beingHealed;
	public bool displayHealthBar;
	public MeshRenderer comCenter;
	public MeshRenderer destroyedComCenter;
	/// <summary>
	/// The inspector value is copied into maxHealth in Awake, so it acts as both starting health
	/// and cap; networked damage clamps it at 0.
	/// </summary>
	public float health = 100;
	/// <summary>
	/// Hit zones in order; the index of the collider that was hit chooses a multiplier from
	/// FindHit.
	/// </summary>
	public Transform[] colliders;
	public AudioClip[] damageSounds;
	/// <summary>
	/// Guards each damage method so death is handled once until Respawn or IdleDeathAI clears it.
	/// </summary>
	public bool dead;
	/// <summary>
	/// Total respawn wait; IdleDeath spends half before moving to a spawn point and half after.
	/// </summary>
	public float deathTime = 5.0f;
	public bool canRespawn = true;
	public bool canRegen = true;
	/// <summary>
	/// Health gained per second by HealthRegen, doubled while beingHealed.
	/// </summary>
	public float regenSpeed;
	/// <summary>
	/// Seconds that must pass after lastShotTime before regeneration starts.
	/// </summary>
	public float regenDelay;
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public MeshRenderer meshRenderer;
	public GameObject biped;
	public TextMesh nameText;
	public Transform hitBy;
	/// <summary>
	/// Credited as the destroyer when an Objective dies in Detonate.
	/// </summary>
	public string hitByName;
	/// <summary>
	/// Camera target restored by IdleDeath after it had pointed at the ragdoll.
	/// </summary>
	public Transform startingCamTarget;
	private int ragdollLayerMask = 1024;
	private int layerMask = 2304;
	private PlayerGUI playerGUI;
	public bool isAI;
	public bool isPlayer = true;
	private ScoreTracker scoreTracker;
	private NavMeshAgent navMeshAgent;
	private BaseAI agentControl;
	public PlayerControl playerControl;
	public PlayerWeapons playerWeapons;
	private PlayerHealthBar guiHealthBar;
	private PlayerHUD playerHud;
	private PlayerScore playerScore;
	private Rigidbody myRigidbody;
	private PlayerCamera playerCamera;
	private GameRules gameRules;
	private PhotonView photonView;
	private Transform myTransform;
	private PlaySound playSound;
	private HealthBar healthBar;
	public bool shouldPlaySound;
	public bool ignoreFriendlyFire;
	/// <summary>
	/// Regeneration cap and respawn value, captured from health in Awake before any damage.
	/// </summary>
	private float maxHealth;
	/// <summary>
	/// Set by damage and by SetHP when a lower value arrives, so every copy delays regeneration
	/// after a hit.
	/// </summary>
	private float lastShotTime;
	public bool regenerating;
	/// <summary>
	/// Seconds after lastRespawnTime during which networked damage is ignored.
	/// </summary>
	private float invincibleTime = 1.0f;
	private GUITexture hitGradiant;
	public float lastRespawnTime;
	private ExplodingBarrel explodingBarrel;
	/// <summary>
	/// Remembers whether the player was in first person at death, so EnableCharacter can restore
	/// that view.
	/// </summary>
	private bool returnToFirstPerson;
	/// <summary>
	/// True while IdleDeath is counting down to respawn.
	/// </summary>
	public bool idleForDeath;


	/// <summary>
	/// Must run before any damage method, since they read photonView, gameRules and playerGUI
	/// cached here.
	/// </summary>
	public void Awake()
	{
		// Without a Rules object, gameRules, scoreTracker and playerGUI stay null.
		if (GameObject.Find("Rules"))
		{
			gameRules = GameObject.Find("Rules").GetComponent<GameRules>();
			scoreTracker = GameObject.Find("Global").GetComponent<ScoreTracker>();
			playerGUI = scoreTracker.GetComponent<PlayerGUI>();
		}
		if (GetComponent<PlaySound>())
		{
			playSound = GetComponent<PlaySound>();
			shouldPlaySound = true;
		}
		photonView = PhotonView.Get(this);
		myTransform = GetComponent<Transform>();
		// Taken before any damage, so maxHealth equals the inspector's starting health.
		maxHealth = health;
		playerCamera = Camera.main.GetComponent<PlayerCamera>();
		playerHud = playerCamera.GetComponent<PlayerHUD>();
		if (deathType == Death.Ragdoll)
		{
			nameText = GetComponentInChildren<TextMesh>();
			playerControl = GetComponent<PlayerControl>();
			playerWeapons = GetComponent<PlayerWeapons>();
			playerScore = GetComponent<PlayerScore>();
			myRigidbody = GetComponent<Rigidbody>();
			hitGradiant = GameObject.Find("BloodGradiant").GetComponent<GUITexture>();
			// Only the owning client runs the overlay and regeneration loop; other clients receive
			// the regenerated value through SetHP.
			if (photonView.isMine) StartCoroutine(UpdateHealthEffects());
			guiHealthBar = GameObject.Find("PlayerHealthBar").GetComponent<PlayerHealthBar>();
			if (photonView.isMine) guiHealthBar.Register(this);
			// Hides the character at load without starting IdleDeath, since forDeath is false; on
			// the owner it also hides the GUI health bar and starts DeathReset.
			DisableCharacter(false);
		}
		else if (deathType == Death.RagdollAI)
		{
			navMeshAgent = GetComponent<NavMeshAgent>();
			agentControl = GetComponent<BaseAI>();
			isPlayer = false;
			isAI = true;
		}
		else if (deathType == Death.Objective)
		{
			destroyedComCenter.enabled = false;
			isPlayer = false;
			isAI = false;
		}
		else if (deathType == Death.Replace)
		{
			// The replacement stays hidden until death, while Disable hides this object for one
			// second and then shows it again.
			replace.renderer.enabled = false;
			StartCoroutine(Disable());
			StartCoroutine(AskForTeam());
			isPlayer = false;
			isAI = false;
		}
		else if (deathType == Death.None)
		{
			isPlayer = false;
			isAI = false;
		}
		else
		{
			isPlayer = false;
			isAI = false;
		}
		if (displayHealthBar)
		{
			// With displayHealthBar set, a HealthBar child must exist, since it is used without a
			// null check here and in each damage method.
			healthBar = GetComponentInChildren<HealthBar>();
			healthBar.Settings(health);
		}
		if (GetComponent<ExplodingBarrel>()) explodingBarrel = GetComponent<ExplodingBarrel>();
	}

	/// <summary>
	/// Hides the name label, collider, renderers and biped, waits one second, then Enable turns
	/// them back on.
	/// </summary>
	public IEnumerator Disable()
	{
		if (nameText) nameText.renderer.enabled = false;
		if (collider) collider.enabled = false;
		if (skinnedMeshRenderer) skinnedMeshRenderer.enabled = false;
		if (meshRenderer) meshRenderer.enabled = false;
		if (biped) biped.SetActiveRecursively(false);
		collider.enabled = false;
		collider.enabled = true;
		yield return new WaitForSeconds(1);
		Enable();
	}

	public void Enable()
	{
		if (nameText) nameText.renderer.enabled = true;
		if (collider) collider.enabled = true;
		if (skinnedMeshRenderer) skinnedMeshRenderer.enabled = true;
		if (meshRenderer) meshRenderer.enabled = true;
		if (biped) biped.SetActiveRecursively(true);
	}

	/// <summary>
	/// Polls the root for a PlayerControl once per second, up to 10 tries, then copies its team; if
	/// it is found on the first pass the loop exits without waiting.
	/// </summary>
	public IEnumerator AskForTeam()
	{
		int timeOut = 10;
		
		while (!playerControl)
		{
			playerControl = myTransform.root.GetComponent<PlayerControl>();
			if (playerControl)
			{
				break;
			}
			yield return new WaitForSeconds(1);
			timeOut--;
			if (timeOut <= 0)
			{
				Debug.Log("Couldn't find team on " + gameObject.name);
				break;
			}
		}
		if (playerControl) team = playerControl.team;
	}

	/// <summary>
	/// Without a PhotonView, damage goes through ApplyLocalDamage and skips every guard below. With
	/// one, the hit is ignored while dead, within invincibleTime of respawn, while
	/// playerGUI.weaponSelect is set, or before a Last Man Standing game starts. Example: dmg 30
	/// with damageModifier 2 removes 60, leaving 40 of 100.
	/// </summary>
	public void ApplyDamage(float dmg, Transform hitTransform, string hitName, float force, bool hitByAI)
	{
		if (!photonView) ApplyLocalDamage(dmg);
		else
		{
			if (dead || Time.time - lastRespawnTime < invincibleTime || playerGUI.weaponSelect) return;

			if (gameRules._gameType == GameType.LastManStanding && !gameRules.gameStarted) return;

			dmg *= damageModifier;
			lastShotTime = Time.time;

			// Unit direction from the attacker to this object, used as the ragdoll push.
			Vector3 relativeHitTrans = (myTransform.position - hitTransform.position).normalized;

			health -= dmg;
			// The barrel sees the value before it is clamped to zero.
			if (explodingBarrel) explodingBarrel.UpdateHP(health);
			if (health < 0) health = 0;
			hitBy = hitTransform;
			hitByName = hitName;
			if (displayHealthBar) healthBar.UpdateHealthValues(health);
			// SetHP keeps every copy's health in step, and only the owner gets the hit indicator.
			photonView.RPC("SetHP", PhotonTargets.All, health);
			if (isPlayer) photonView.RPC("SpawnIndicator", photonView.owner, hitBy.position);
			// Checking dead as well as health keeps death processing to a single pass even if
			// several hits land.
			if (health <= 0 && !dead)
			{
				dead = true;

				Detonate(relativeHitTrans, myTransform, force, false, false);

				// On the owning client, for a hit not from AI, a player death is announced as
				// suicide and an objective as destroyed. Elsewhere, a player or AI death is
				// announced as a kill, credited to hitName unless the hit came from AI.
				if (photonView.isMine && !hitByAI)
				{
					if (playerGUI && isPlayer) playerGUI.photonView.RPC("ChatSuicide", PhotonTargets.All, playerName);
					else if (deathType == Death.Objective) playerGUI.photonView.RPC("ChatBombDestroyed", PhotonTargets.All, hitName, team);
					else if (isAI)
					{
						scoreTracker.AddKill(hitName, team);
						playerGUI.photonView.RPC("ChatKill", PhotonTargets.All, hitName, playerName);
						if (isAI) agentControl.attackTarget = null;
					}
				}
				else if (isPlayer || isAI)
				{
					if (!hitByAI) scoreTracker.AddKill(hitName, team);
					playerGUI.photonView.RPC("ChatKill", PhotonTargets.All, hitName, playerName);
					if (isAI) agentControl.attackTarget = null;
				}
			}
		}
	}

	/// <summary>
	/// Like the other overload, but it scales damage by the hit zone. The collider hit is looked up
	/// in colliders, and its index picks a multiplier from FindHit; a collider not in the list
	/// keeps 1. Example: 20 damage on colliders[0] gives hitMod 5 and removes 100.
	/// </summary>
	public void ApplyDamage(float dmg, Transform hitTransform, string hitName, RaycastHit firstHit, float force, bool hitByAI)
	{
		if (!photonView) ApplyLocalDamage(dmg);
		else
		{
			if (dead || Time.time - lastRespawnTime < invincibleTime || playerGUI.weaponSelect) return;

			if (gameRules._gameType == GameType.LastManStanding && !gameRules.gameStarted) return;

			dmg *= damageModifier;
			lastShotTime = Time.time;
			float hitMod = 1.0f;
			for (int i = 0; i < colliders.Length; i++)
			if (firstHit.collider.transform == colliders[i].transform)
			{
				hitMod = FindHit(i);
				break;
			}

			// Direction from the attacker to the impact point rather than to this object's
			// position.
			Vector3 relativeHitTrans = (firstHit.point - hitTransform.position).normalized;

			health -= dmg * hitMod;
			if (explodingBarrel) explodingBarrel.UpdateHP(health);
			if (health < 0) health = 0;
			hitBy = hitTransform;
			hitByName = hitName;
			if (displayHealthBar) healthBar.UpdateHealthValues(health);
			photonView.RPC("SetHP", PhotonTargets.All, health);
			if (isPlayer) photonView.RPC("SpawnIndicator", photonView.owner, hitBy.position);
			if (health <= 0 && !dead)
			{
				bool headShot = false;
				// Only a multiplier of exactly 5, which is index 0, counts as a headshot for
				// Detonate and AchievementManager.
				if (hitMod == 5) headShot = true;
				dead = true;

				Detonate(relativeHitTrans, hitTransform, force, headShot, false);

				if (photonView.isMine && !hitByAI)
				{
					if (playerGUI && isPlayer) playerGUI.photonView.RPC("ChatSuicide", PhotonTargets.All, playerName);
					else if (deathType == Death.Objective) playerGUI.photonView.RPC("ChatBombDestroyed", PhotonTargets.All, hitName, team);
					else if (isAI)
					{
						scoreTracker.AddKill(hitName, team);
						playerGUI.photonView.RPC("ChatKill", PhotonTargets.All, hitName, playerName);
						if (isAI) agentControl.attackTarget = null;
					}
				}
				else if (isPlayer || isAI)
				{
					// Unlike the other overload, this path records an achievement kill and credits
					// scoreTracker even when hitByAI is set.
					AchievementManager.AddKill(headShot);
					scoreTracker.AddKill(hitName, team);
					playerGUI.photonView.RPC("ChatKill", PhotonTargets.All, hitName, playerName);
					if (isAI) agentControl.attackTarget = null;
				}
			}
		}
	}

	/// <summary>
	/// Has no Last Man Standing guard and no hitByAI flag. Scoring runs before Detonate, which gets
	/// the direction scaled by force and the explosion flag set.
	/// </summary>
	public void ApplyExplosionDamage(float dmg, Transform hitTransform, string hitName, float force)
	{
		Vector3 relativeHitTrans = Vector3.zero;
		if (!photonView) ApplyLocalDamage(dmg);
		else
		{
			if (dead || Time.time - lastRespawnTime < invincibleTime || playerGUI.weaponSelect) return;
			dmg *= damageModifier;
			lastShotTime = Time.time;
			// The direction is computed only for Ragdoll objects, from the biped's position; every
			// other type gets a zero vector.
			if (deathType == Death.Ragdoll) relativeHitTrans = (biped.transform.position - hitTransform.position).normalized;
			health -= dmg;
			if (explodingBarrel) explodingBarrel.UpdateHP(health);
			if (health < 0) health = 0;
			hitBy = hitTransform;
			hitByName = hitName;
			if (displayHealthBar) healthBar.UpdateHealthValues(health);
			photonView.RPC("SetHP", PhotonTargets.All, health);
			if (isPlayer) photonView.RPC("SpawnIndicator", photonView.owner, hitBy.position);
			if (health <= 0 && !dead)
			{
				dead = true;
				if (photonView.isMine)
				{
					if (playerGUI && isPlayer) playerGUI.photonView.RPC("ChatSuicide", PhotonTargets.All, playerName);
					else if (deathType == Death.Objective) playerGUI.photonView.RPC("ChatBombDestroyed", PhotonTargets.All, hitName, team);
					else if (isAI)
					{
						scoreTracker.AddKill(hitName, team);
						playerGUI.photonView.RPC("ChatKill", PhotonTargets.All, hitName, playerName);
						if (isAI) agentControl.attackTarget = null;
					}
				}
				else if (isPlayer || isAI)
				{
					scoreTracker.AddKill(hitName, team);
					playerGUI.photonView.RPC("ChatKill", PhotonTargets.All, hitName, playerName);
					if (isAI) agentControl.attackTarget = null;
				}
				Detonate(relativeHitTrans * force, myTransform, force, false, true);
			}
		}
	}

	/// <summary>
	/// Used when there is no PhotonView: it reads no guards, does not clamp or sync health, and
	/// detonates with no direction and a force of 0.1.
	/// </summary>
	public void ApplyLocalDamage(float dmg)
	{
		health -= dmg * damageModifier;
		if (health <= 0 && !dead)
		{
			dead = true;
			Detonate(Vector3.zero, myTransform, 0.1f, false, false);
		}
	}

	/// <summary>
	/// Has no dead, invincibility or game-state guards and credits no kill, but it still clamps
	/// health and syncs it through SetHP.
	/// </summary>
	public void ApplyDamageSimple(float dmg)
	{
		dmg *= damageModifier;
		health -= dmg;
		if (explodingBarrel) explodingBarrel.UpdateHP(health);
		if (health < 0) health = 0;
		if (displayHealthBar) healthBar.UpdateHealthValues(health);
		photonView.RPC("SetHP", PhotonTargets.All, health);
		if (health <= 0 && !dead)
		{
			dead = true;
			Detonate(Vector3.zero, myTransform, 0, false, false);
		}
	}

	/// <summary>
	/// Maps a hit-zone index to a damage multiplier; for example, 7 gives 1.5 and 9 gives 0.5. An
	/// index above 14 returns 0, so such a hit removes no health.
	/// </summary>
	public float FindHit(int index)
	{
		float finalHitPercent = 0;
		switch (index)
		{
			case 0:
				finalHitPercent = 5.0f;
				break;
			case 1:
				finalHitPercent = 3.0f;
				break;
			case 2:
				finalHitPercent = 2.0f;
				break;
			case 3:
				finalHitPercent = 1.0f;
				break;
			case 4:
				finalHitPercent = 1.0f;
				break;
			case 5:
				finalHitPercent = 1.0f;
				break;
			case 6:
				finalHitPercent = 1.0f;
				break;
			case 7:
				finalHitPercent = 1.5f;
				break;
			case 8:
				finalHitPercent = 1.5f;
				break;
			case 9:
				finalHitPercent = 0.5f;
				break;
			case 10:
				finalHitPercent = 0.5f;
				break;
			case 11:
				finalHitPercent = 1.5f;
				break;
			case 12:
				finalHitPercent = 1.5f;
				break;
			case 13:
				finalHitPercent = 0.5f;
				break;
			case 14:
				finalHitPercent = 0.5f;
				break;
		}
		
		return finalHitPercent;
	}

	public void DamageSound()
	{
		// Random.Range with int bounds excludes the upper bound, so any index is valid for a
		// non-empty damageSounds.
		int randomNumber = UnityEngine.Random.Range(0, damageSounds.Length);
		playSound.PlayThis(damageSounds[randomNumber]);
	}

	/// <summary>
	/// Owner-only loop. At full health it makes the overlay transparent and checks once a second.
	/// Otherwise, every frame it regenerates (or hides the GUI bar if dead) and sets alpha to 1 -
	/// health/maxHealth; 25 of 100 gives 0.75.
	/// </summary>
	public IEnumerator UpdateHealthEffects()
	{
		hitGradiant.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		while (true)
		{
			if (health == maxHealth)
			{
				Color hitGradiantColor = hitGradiant.color;
				hitGradiantColor.a = 0;
				hitGradiant.color = hitGradiantColor;
				
				yield return new WaitForSeconds(1);
			} else {
				if (!dead)
				{
					HealthRegen();
				} else {
					guiHealthBar.guiBar.enabled = false;
					guiHealthBar.guiBG.enabled = false;
				}
				// Reset each frame so the overlay follows screen size changes.
				hitGradiant.pixelInset = new Rect(0,0,Screen.width,Screen.height);
				float alphaPercent = 1 - (health/maxHealth);
				Color hitGradiantColor2 = hitGradiant.color;
				hitGradiantColor2.a = alphaPercent;
				hitGradiant.color = hitGradiantColor2;
				
				yield return null;
			}
		}
	}

	/// <summary>
	/// Adds regenSpeed × deltaTime (doubled while healed) once regenDelay has passed since the last
	/// hit, then clamps to maxHealth. Example: regenSpeed 10 at 60 fps adds about 0.17 per frame.
	/// SetHP is sent each frame this runs.
	/// </summary>
	public void HealthRegen()
	{
		if (Time.time - lastShotTime > regenDelay || beingHealed)
		{
			float foundRegenSpeed = regenSpeed;
			if (beingHealed) foundRegenSpeed *= 2;
			health += Time.deltaTime * foundRegenSpeed;
			if (health >= maxHealth)
			{
				health = maxHealth;
				regenerating = false;
			}
			if (displayHealthBar) healthBar.UpdateHealthValues(health);
			photonView.RPC("SetHP", PhotonTargets.All, health);
		}
	}

	/// <summary>
	/// Marks the object dead and starts the death routine for its deathType. Explode and Combined
	/// return here with no further effect. Message sends Detonate(0.1) to the parent or to this
	/// object, or starts PlayerExplosive.Detonate on an object named ExplodingBarrel.
	/// </summary>
	public void Detonate(Vector3 dir, Transform t, float force, bool hitHead, bool explosion)
	{
		beingHealed = false;
		dead = true;
		if (deathType == Death.None)
		{
			// Without a PhotonView, None and Replace run their routine only on this client.
			if (photonView) photonView.RPC("SimpleDisable", PhotonTargets.All);
			else SimpleDisable();
		}
		else if (deathType == Death.Ragdoll)
		{
			// Health is refilled at death, which clears the owner's blood overlay; IdleDeath
			// refills and syncs it again at respawn.
			health = maxHealth;
			if (hitHead) playerHud.StartCoroutine(playerHud.GotHeadshot());
			photonView.RPC("ReplaceWithRagdoll", PhotonTargets.All, dir, t.position, force, hitHead, explosion);
		}
		else if (deathType == Death.RagdollAI) photonView.RPC("ReplaceWithAIRagdoll", PhotonTargets.All, dir, t.position, force, explosion);
		else if (deathType == Death.Replace)
		{
			if (photonView) photonView.RPC("ReplaceWithRenderer", PhotonTargets.All);
			else ReplaceWithRenderer();
		}
		else if (deathType == Death.Explode) return;
		else if (deathType == Death.Combined) return;
		else if (deathType == Death.Objective)
		{
			scoreTracker.DestroyedObjective(hitByName, 1, team);
			photonView.RPC("DestroyMCom", PhotonTargets.All);
		}
		else if (deathType == Death.Message)
		{
			if (myTransform.parent) myTransform.parent.SendMessage("Detonate", 0.1f);
			else if (gameObject.name == "ExplodingBarrel") GetComponent<PlayerExplosive>().StartCoroutine(GetComponent<PlayerExplosive>().Detonate(0.1f));
			else myTransform.SendMessage("Detonate", 0.1f);
		}
	}

	[RPC]
	public void SimpleDisable() {
		myTransform.gameObject.SetActiveRecursively(false);
	}

	[RPC]
	public void ReplaceWithRenderer()
	{
		meshRenderer.enabled = false;
		collider.enabled = false;
		replace.GetComponent<MeshRenderer>().enabled = true;
		if (replace.collider) replace.collider.enabled = true;
	}

	[RPC]
	public IEnumerator DestroyMCom()
	{
		comCenter.enabled = false;
		destroyedComCenter.enabled = true;
		yield return new WaitForSeconds(0.5f);
		gameRules.ObjectiveDestroyed(team);
	}

	[RPC]
	public void ReplaceWithAIRagdoll(Vector3 dir, Vector3 pos, float force, bool explosion)
	{
		GameObject spawnedReplacement = (GameObject)Instantiate(
			replace,
			myTransform.position,
			myTransform.rotation
		);
		if (explosion) spawnedReplacement.GetComponent<Ragdoll>().ExplodeBody();
		CopyTransformsRecurse(myTransform, spawnedReplacement.transform, dir + navMeshAgent.velocity, force);
		DisableAI(true);
		if (PhotonNetwork.isMasterClient)
		{
			agentControl.Death();
		}
	}

	[RPC]
	public void ReplaceWithRagdoll(Vector3 dir, Vector3 pos, float force, bool hitHead, bool explosion)
	{
		dead = true;
		GameObject spawnedReplacement = (GameObject)Instantiate(
			replace,
			myTransform.position,
			myTransform.rotation
		);
		if (hitHead)
		{
			float hitHeadChange = UnityEngine.Random.value;
			// On a headshot, Random.value at or above 0.75 gives roughly a one-in-four chance of
			// the head effect.
			if (hitHeadChange >= 0.75f) spawnedReplacement.GetComponent<Ragdoll>().ExplodeHead();
		}
		if (explosion) spawnedReplacement.GetComponent<Ragdoll>().ExplodeBody();
		CopyTransformsRecurse(myTransform, spawnedReplacement.transform, dir + myRigidbody.velocity, force);
		//Drop currently held weapon
		playerWeapons.DropWeapon();
		//Remove stored weapons that weren't active
		playerWeapons.ClearWeapons();
		//Disable character control script and renderers
		DisableCharacter(true);
		// Runs on the master for every death, before the owner-only return below.
		if (gameRules._gameType == GameType.Zombies && PhotonNetwork.isMasterClient) gameRules.CheckForAlivePlayers();
		if (!photonView.isMine) return;
		playerGUI.lastDeathTimer = Time.time;
		returnToFirstPerson = false;
		if (playerControl.firstPerson)
		{
			returnToFirstPerson = true;
			playerControl.ThirdPerson();
		}
		AchievementManager.AddDeath();
		scoreTracker.AddDeath(playerName, team);
		DestroyOverTime destroyOverTime = spawnedReplacement.GetComponent<DestroyOverTime>();
		// Points the camera at the ragdoll's camFollow until IdleDeath restores startingCamTarget.
		playerCamera.target = destroyOverTime.camFollow;
		if (gameRules._gameType == GameType.LastManStanding)
		{
			gameRules.photonView.RPC("LMSPersonDied", PhotonTargets.MasterClient);
		}
		if (gameRules._gameType == GameType.Zombies)
		{
			// In Zombies mode, leaves a red point light above the body for ten seconds.
			GameObject lightCreation = new GameObject("DeadLight");
			lightCreation.transform.position = myTransform.position + Vector3.up;
			Light deadLight = lightCreation.AddComponent<Light>();
			deadLight.color = Color.red;
			deadLight.type = LightType.Point;
			deadLight.intensity = 1.0f;
			deadLight.range = 20.0f;
			Destroy(lightCreation, 10);
		}
	}

	/// <summary>
	/// Copies the pose from the live hierarchy onto the ragdoll by matching child names, and adds
	/// dir as a velocity change to each child rigidbody at every level. The push happens before the
	/// name lookup, so unmatched children are pushed too, but their own children are not visited.
	/// </summary>
	public void CopyTransformsRecurse(Transform src, Transform dst, Vector3 dir, float force)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		foreach (Transform child in dst)
		{
			if (child.rigidbody)
			{
				child.rigidbody.AddForce(dir, ForceMode.VelocityChange);
			}
			Transform curTransform = src.Find(child.name);
			if (curTransform)
			{
				CopyTransformsRecurse(curTransform, child, dir, force);
			}
		}
	}

	public void DisableAI(bool forDeath)
	{
		if (skinnedMeshRenderer) skinnedMeshRenderer.enabled = false;
		if (meshRenderer) meshRenderer.enabled = false;
		if (biped) biped.SetActiveRecursively(false);
	}

	public void DisableCharacter(bool forDeath)
	{
		if (collider && isPlayer) collider.enabled = false;
		myRigidbody.isKinematic = true;
		if (nameText) nameText.renderer.enabled = false;
		if (photonView.isMine && playerControl)
		{
			guiHealthBar.guiBar.enabled = false;
			guiHealthBar.guiBG.enabled = false;
			if (playerControl.hasFlag)
			{
				Debug.Log(playerName);
				playerControl.flagScript.Drop(false);
			}
			playerControl.StartCoroutine(playerControl.DeathReset());
		}
		if (skinnedMeshRenderer) skinnedMeshRenderer.enabled = false;
		if (meshRenderer) meshRenderer.enabled = false;
		if (biped) biped.SetActiveRecursively(false);
		if (forDeath && photonView.isMine && canRespawn) StartCoroutine(IdleDeath());
	}

	
	public IEnumerator MoveToNewSpawnPoint()
	{
		while (true)
		{
			int randomSpawn = UnityEngine.Random.Range(0, gameRules.spawnPoints.Length);
			if (gameRules.spawnPoints[randomSpawn].team != team && gameRules._gameType != GameType.Deathmatch && gameRules._gameType != GameType.LastManStanding)
			{
				yield return null;
			}
			else
			{
				
				myTransform.position = gameRules.spawnPoints[randomSpawn].transform.position;
				myTransform.rotation = gameRules.spawnPoints[randomSpawn].transform.rotation;
				if (myRigidbody != null) myRigidbody.isKinematic = true;
				break;
			}
		}
	}
	

	public IEnumerator IdleDeath()
	{
		idleForDeath = true;
		yield return new WaitForSeconds(deathTime/2);
		yield return StartCoroutine(MoveToNewSpawnPoint());
		yield return new WaitForSeconds(deathTime/2);
		yield return playerGUI.StartCoroutine(playerGUI.WaitForSpawn());
		idleForDeath = false;
		Respawn();
		health = maxHealth;
		photonView.RPC("SetHP", PhotonTargets.All, health);
		playerCamera.target = startingCamTarget;
		// Sent to Others only, since the local Respawn already ran above.
		photonView.RPC("Respawn", PhotonTargets.Others);
	}

	public IEnumerator IdleDeathAI()
	{
		yield return StartCoroutine(MoveToNewSpawnPoint());
		yield return new WaitForSeconds(deathTime);
		Respawn();
		health = maxHealth;
		dead = false;
	}

	[RPC]
	public void Respawn()
	{
		dead = false;
		if (isPlayer) EnableCharacter(true);
		else if (isAI) EnableAI(true);
	}

	public void EnableAI(bool forDeath)
	{
		if (skinnedMeshRenderer) skinnedMeshRenderer.enabled = true;
		if (meshRenderer) meshRenderer.enabled = true;
		if (biped) biped.SetActiveRecursively(true);
		if (forDeath)
		{
			if (PhotonNetwork.isMasterClient)
			{
				navMeshAgent.Resume();
				agentControl.RequestNewPosition();
			}
			lastRespawnTime = Time.time;
		}
	}

	public void EnableCharacter(bool forDeath)
	{
		playerControl.hasFlag = false;
		if (collider && isPlayer)
		{
			collider.enabled = true;
			myRigidbody.isKinematic = false;
		}
		if (skinnedMeshRenderer) skinnedMeshRenderer.enabled = true;
		if (meshRenderer) meshRenderer.enabled = true;
		if (biped) biped.SetActiveRecursively(true);
		playerControl.knife.SetActiveRecursively(false);
		if (nameText) nameText.renderer.enabled = true;
		if (forDeath)
		{
			if (isPlayer)
			{
				if (returnToFirstPerson) playerControl.FirstPerson();
				if (photonView.isMine) playerGUI.HasDied();
				guiHealthBar.guiBar.enabled = true;
				guiHealthBar.guiBG.enabled = true;
			}
			lastRespawnTime = Time.time;
		}
		collider.enabled = false;
		collider.enabled = true;
	}

	[RPC]
	public void SpawnIndicator(Vector3 pos)
	{
		playerHud.SpawnIndicator(pos);
	}

	[RPC]
	public void SetHP(float hp)
	{
		if (explodingBarrel) explodingBarrel.UpdateHP(hp);
		// A lower incoming value counts as a hit for regenDelay; for example, 80 going to 60
		// resets the timer, while 80 going to 90 from regeneration does not.
		if (hp < health) lastShotTime = Time.time;
		health = hp;
		if (displayHealthBar) healthBar.UpdateHealthValues(hp);
		if (photonView.isMine && guiHealthBar) guiHealthBar.UpdateHealth(hp);
	}
	
	public void Main(){
		// Bitwise NOT makes the mask select every layer except those set in its current value.
		layerMask = ~layerMask;
	}
}
