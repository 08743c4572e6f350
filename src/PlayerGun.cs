/*
 * Runs one player weapon in a networked Unity shooter: it handles firing, ammunition, reloading,
 * hit effects and how the weapon sits on its owner. Awake caches scene objects and loaded
 * resources, and Settings must run afterwards to work out the ammo limits and attach the weapon
 * through the SetParent RPC. DoFireStuff is the entry point for a trigger pull; it branches on
 * fireMode to hitscan rays (CenterCast then WeaponCast) or to spawned throwables, and it shares
 * the firing and reloading flags with Reload, SyncReload and the owner's PlayerControl. Hit
 * results reach the other clients as RPCs that draw tracers, play effects and attach the weapon to
 * the hand or back.
 */
using UnityEngine;
using System.Collections;


using Boo.Lang.Runtime;
using UnityScript.Lang;


[System.Serializable]
public class PlayerGun : MonoBehaviour
{
	/// <summary>
	/// When true, shots are aimed from the emitter towards accuracyMod instead of through the
	/// centre of the screen.
	/// </summary>
	public bool fireFromBarrel;
	private Texture lightCookie;
	public string description;
	public bool dropOnDie;
	public bool canFire;
	public bool hasAmmo;
	public Material tracerMat;
	public AudioClip reloadSound;
	/// <summary>
	/// When set, grenades receive the time the throw started, so their fuse can count from the
	/// moment the player began cooking.
	/// </summary>
	public bool cook;
	public MeshRenderer[] myRenderers;
	public bool fullAmmo;
	private bool isDeathmatch;
	private bool isShotgun;
	private bool hasLight;
	private bool flashing;
	private bool firstShot;
	private GameObject activeSupplyBox;
	public Component[] particles;
	private AudioClip dryFireSound;
	private Material[] bloodDecalToDraw;
	private GameParticles gameParticles;
	private GameDecals gameDecals;
	private GameObject bulletMark;
	private GameObject bloodMark;
	public Light muzzleFlashLight;
	public Transform accuracyMod;
	public Transform emitter;
	public FireMode fireMode;
	public WeaponType wType;
	public ReloadMode reloadMode;
	public GameObject grenadeToThrow;
	/// <summary>
	/// Filled in by Settings as the round count at spawn, and lowered by one clip's worth on each
	/// clip reload.
	/// </summary>
	public int totalAmmo;
	public int totalCurrentAmmo;
	/// <summary>
	/// These are the limits captured by Settings; Reload, GiveAmmo, MaxAmmo and DeathReset refill
	/// and cap against them.
	/// </summary>
	private int maxClipSize;
	private int maxClips;
	public GameObject pickUpVersion;
	public float scopeControl;
	private int bloodLayerMask;
	/// <summary>
	/// Bit mask passed to every shot and throw raycast.
	/// </summary>
	private int layerMask;
	public bool firing;
	public float launchForce;
	public bool reloading;
	public Texture2D icon;
	public bool goesToScope;
	public int weaponSlot;
	private PlayerWeapons playerWeapons;
	private PlayerControl playerControl;
	private Transform myTransform;
	private PlayerCamera playerCamera;
	private Camera cam;
	private Transform camTransform;
	public PhotonView photonView;
	private PlaySound mySoundControl;
	public int positionInArray;
	public Transform hand;
	public Transform back;
	public PlayerPickup droppedWeapon;
	private GameObject flashLightGO;
	private VectorLine myLine;
	private Crosshair crosshair;
	private PlayerHUD playerHud;
	public float damage;
	public float fireDelay;
	public int clipSize;
	public int clips;
	public float accuracy;
	public float scopePower;
	public float kickBack;
	public Vector3 backPosition;
	public Vector3 backRotation;

	/// <summary>
	/// Default values that the inspector may override: 32 rounds per clip, 5 spare clips, and 0.05
	/// s between shots.
	/// </summary>
	public PlayerGun()
	{
		this.description = string.Empty;
		this.hasAmmo = true;
		this.reloadMode = ReloadMode.Clip;
		this.scopeControl = 1;
		this.launchForce = 5;
		this.damage = 10;
		this.fireDelay = 0.05f;
		this.clipSize = 32;
		this.clips = 5;
		this.scopePower = 35;
		this.bloodLayerMask = 1;
		this.layerMask = 6445312;
	}

	/// <summary>
	/// Caches components and loaded resources, and assigns the weapon slot from its type. A
	/// GameObject named "Global" that carries GameParticles and GameDecals must exist, and so must
	/// a main camera that has PlayerHUD and PlayerCamera.
	/// </summary>
	public virtual void Awake()
	{
		this.photonView = PhotonView.Get(this);
		Component[] components = this.GetComponentsInChildren(typeof(MeshRenderer));
		this.myRenderers = new MeshRenderer[components.Length];
		for (int i = 0; i < components.Length; i++)
		{
			this.myRenderers[i] = (MeshRenderer) components[i];
		}
		this.crosshair = (Crosshair) this.GetComponent(typeof(Crosshair));
		this.cam = Camera.main;
		this.camTransform = this.cam.transform;
		this.playerHud = (PlayerHUD) this.camTransform.GetComponent(typeof(PlayerHUD));
		this.playerCamera = (PlayerCamera) this.camTransform.GetComponent(typeof(PlayerCamera));
		this.myTransform = (Transform) this.GetComponent(typeof(Transform));
		// Every child emitter is switched off so that particles come only from the explicit Emit
		// calls in WeaponEffects.
		this.particles = this.GetComponentsInChildren(typeof(ParticleEmitter));
		for (int j = 0; j < particles.Length; j++)
		{
			RuntimeServices.SetProperty(particles[j], "emit", false);
		}
		this.muzzleFlashLight = (Light) this.GetComponentInChildren(typeof(Light));
		if (this.muzzleFlashLight != null)
		{
			this.hasLight = true;
			this.muzzleFlashLight.enabled = false;
		}
		this.lightCookie = (Texture) Resources.Load("FlashlightCookie",typeof(Texture));
		Object[] objects = Resources.LoadAll("BloodDecals",typeof(Material));
		this.bloodDecalToDraw = new Material[objects.Length];
		for (int k = 0; k < objects.Length; k++)
		{
			this.bloodDecalToDraw[k] = (Material) objects[k];
		}
		this.gameParticles = (GameParticles) GameObject.Find("Global").GetComponent(typeof(GameParticles));
		this.gameDecals = (GameDecals) GameObject.Find("Global").GetComponent(typeof(GameDecals));
		this.bulletMark = (GameObject) Resources.Load("BulletMark");
		this.bloodMark = (GameObject) Resources.Load("BloodMark");
		this.dryFireSound = (AudioClip) Resources.Load("DryFireSound");
		this.mySoundControl = (PlaySound) this.GetComponent(typeof(PlaySound));
		// Rifles go to slot 0, pistols to slot 1, and thrown or placed equipment to slot 2; any
		// other type keeps its inspector value.
		if (this.wType == WeaponType.Rifle)
		{
			this.weaponSlot = 0;
		}
		else if (this.wType == WeaponType.Pistol)
		{
			this.weaponSlot = 1;
		}
		else if (this.wType == WeaponType.Grenade || this.wType == WeaponType.Claymore || this.wType == WeaponType.SupplyBox)
		{
			this.weaponSlot = 2;
		}
		if (this.fireMode == FireMode.Spray)
		{
			this.isShotgun = true;
		}
	}

	/// <summary>
	/// Unity calls Awake before OnEnable, so weaponSlot is already set here. In Zombies games each
	/// enable of a primary weapon adds another flashlight.
	/// </summary>
	public virtual void OnEnable()
	{
		if (((GameRules) FindObjectOfType(typeof(GameRules)))._gameType == GameType.Zombies && this.weaponSlot == 0)
		{
			this.CreateFlashlight();
		}
	}

	/// <summary>
	/// Runs after Awake. It finds the owning player through the transform root, turns the inspector
	/// clip and clip-count values into ammo limits, and makes every client attach the weapon to its
	/// owner.
	/// </summary>
	public virtual void Settings()
	{
		if (this.myTransform.root.GetComponent(typeof(PlayerControl)))
		{
			this.playerControl = (PlayerControl) this.myTransform.root.GetComponent(typeof(PlayerControl));
		}
		if (this.myTransform.root.GetComponent(typeof(PlayerWeapons)))
		{
			this.playerWeapons = (PlayerWeapons) this.myTransform.root.GetComponent(typeof(PlayerWeapons));
		}
		// In Shell mode clips counts loose rounds instead of magazines. For example, clipSize 8
		// with clips 5 becomes clips 40, so maxClips is 40 and totalAmmo is 48. In Clip mode, 32
		// with 5 gives totalAmmo 160.
		if (this.reloadMode == ReloadMode.Shell)
		{
			this.clips = this.clipSize * this.clips;
			this.maxClipSize = this.clipSize;
			this.maxClips = this.clips;
			this.totalAmmo = this.maxClipSize + this.clips;
		}
		else
		{
			this.maxClipSize = this.clipSize;
			this.maxClips = this.clips;
			this.totalAmmo = this.clipSize * this.clips;
		}
		this.fullAmmo = true;
		if (this.accuracyMod)
		{
			Vector3 modPosition = this.accuracyMod.localPosition;
			// accuracyMod sits just in front of the barrel, and its distance grows with accuracy.
			// WeaponCast later moves it sideways to spread barrel-fired shots.
			modPosition.z = 0.001f + this.accuracy;
			this.accuracyMod.localPosition = modPosition;
		}
		if (this.playerControl != null)
		{
			this.photonView.RPC("SetParent", PhotonTargets.All, this.playerControl.photonView.viewID.ID);
		}
		if (this.crosshair)
		{
			this.crosshair.Activate();
		}
		if (this.playerWeapons)
		{
			this.playerWeapons.equipmentAmmo = this.totalAmmo;
		}
		// Only the primary weapon stays shown when it spawns for an owned player; weapons in other
		// slots are hidden and cannot fire until they are selected.
		if (this.weaponSlot != 0 && this.playerWeapons != null && this.playerControl != null)
		{
			this.EnableWeapon(false,false);
		}
	}

	/// <summary>
	/// Returns the rounds held and also stores them in totalCurrentAmmo. In Clip mode, 20 loaded
	/// with 4 spare clips of 32 gives 20 + 128 = 148. In Shell mode the value is simply loaded plus
	/// loose rounds.
	/// </summary>
	public virtual int CurrentTotalAmmo()
	{
		int total;
		if (this.reloadMode == ReloadMode.Shell)
		{
			this.totalCurrentAmmo = this.clipSize + this.clips;
			total = this.totalCurrentAmmo;
		}
		else
		{
			this.totalCurrentAmmo = this.clipSize + (this.clips * this.maxClipSize);
			total = this.totalCurrentAmmo;
		}
		return total;
	}

	/// <summary>
	/// Full capacity: in Clip mode one loaded clip plus maxClips full clips (32 + 32 × 5 = 192); in
	/// Shell mode loaded plus loose rounds.
	/// </summary>
	public virtual int MaxAmmo()
	{
		return (this.reloadMode != ReloadMode.Shell) ? (this.maxClipSize + (this.maxClipSize * this.maxClips)) : (this.maxClipSize + this.maxClips);
	}

	/// <summary>
	/// Every client runs this with the owner's view ID. It moves the weapon under the owner's hand
	/// bone, then reads PlayerControl and PlayerWeapons from the new root. If any of these cannot
	/// be resolved, it removes the view's buffered RPCs and destroys the weapon across the network.
	/// </summary>
	[RPC]
	public virtual void SetParent( int id )
	{
		PhotonView ownerView = PhotonView.Find(id);
		PlayerWeapons ownerWeapons = ownerView ? (PlayerWeapons) ownerView.GetComponent(typeof(PlayerWeapons)) : null;
		this.hand = ownerWeapons ? ownerWeapons.handBone : null;
		this.back = ownerWeapons ? ownerWeapons.backBone : null;
		this.myTransform.parent = this.hand;
		this.myTransform.localEulerAngles = Vector3.zero;
		this.playerControl = (PlayerControl) this.myTransform.root.GetComponent(typeof(PlayerControl));
		this.playerWeapons = (PlayerWeapons) this.myTransform.root.GetComponent(typeof(PlayerWeapons));
		this.myTransform.localPosition = Vector3.zero;
		if (this.hand == null || this.back == null || this.playerWeapons == null || this.playerControl == null)
		{
			Debug.Log("Invalid Weapon");
			PhotonNetwork.RemoveRPCs(this.photonView);
			PhotonNetwork.Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Performs the same attachment and validity check as SetParent, after a random wait of 0 to 2
	/// seconds.
	/// </summary>
	public virtual IEnumerator CheckAgain( int id )
	{
		yield return new WaitForSeconds(Random.value * 2);
		PhotonView ownerView = PhotonView.Find(id);
		PlayerWeapons ownerWeapons = ownerView ? (PlayerWeapons) ownerView.GetComponent(typeof(PlayerWeapons)) : null;
		this.hand = ownerWeapons ? ownerWeapons.handBone : null;
		this.back = ownerWeapons ? ownerWeapons.backBone : null;
		this.myTransform.parent = this.hand;
		this.myTransform.localEulerAngles = Vector3.zero;
		this.playerControl = (PlayerControl) this.myTransform.root.GetComponent(typeof(PlayerControl));
		this.playerWeapons = (PlayerWeapons) this.myTransform.root.GetComponent(typeof(PlayerWeapons));
		this.myTransform.localPosition = Vector3.zero;
		if (this.hand == null || this.back == null || this.playerWeapons == null || this.playerControl == null)
		{
			Debug.Log("Invalid Weapon");
			PhotonNetwork.RemoveRPCs(this.photonView);
			PhotonNetwork.Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// The light is first placed under the emitter so that it takes the emitter's position and
	/// rotation, and is then moved under the emitter's parent. As a result, the aiming rotations
	/// that WeaponCast applies to the emitter do not swing the beam.
	/// </summary>
	public virtual void CreateFlashlight()
	{
		this.flashLightGO = new GameObject("Flashlight");
		this.flashLightGO.transform.parent = this.emitter.transform;
		this.flashLightGO.transform.localPosition = new Vector3(0, 0, 0);
		this.flashLightGO.transform.localEulerAngles = new Vector3(0, 0, 0);
		this.flashLightGO.transform.parent = this.emitter.transform.parent;
		Light light = (Light) this.flashLightGO.AddComponent(typeof(Light));
		light.type = LightType.Spot;
		light.cookie = this.lightCookie;
		light.intensity = 2;
		light.spotAngle = 50;
		light.range = 40;
	}

	/// <summary>
	/// Handles one trigger pull. startCookTime is the time a grenade throw started, or 0. Because
	/// firing stays true for fireDelay, further calls made in that window return at once, which
	/// sets the rate of fire. When the clip runs out it starts a reload itself.
	/// </summary>
	public virtual IEnumerator DoFireStuff( float startCookTime )
	{
		if (this.reloading || this.firing)
		{
			yield break;
		}
		// A plain trigger pull on an empty clip plays the dry-fire click and blocks firing for
		// fireDelay, but does not start a reload.
		if (startCookTime == 0 && this.clipSize == 0)
		{
			this.firing = true;
			if (this.mySoundControl)
			{
				this.mySoundControl.PlayThis(this.dryFireSound);
			}
			yield return new WaitForSeconds(this.fireDelay);
			this.firing = false;
			yield break;
		}
		// firstShot lets only the first ray that lands from this pull draw a bullet decal;
		// WeaponCast clears it.
		this.firstShot = true;
		this.fullAmmo = false;
		if (this.fireMode == FireMode.Single)
		{
			this.firing = true;
			if (this.playerControl != null)
			{
				this.playerControl.firing = true;
			}
			this.CenterCast();
			this.clipSize--;
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.Burst)
		{
			// Burst fires up to three rounds fireDelay apart. It stops early if the clip empties
			// or a reload begins, then waits one more fireDelay before the next pull can be
			// accepted.
			for (int i = 0; i < 3; i++)
			{
				if (this.clipSize <= 0 || this.reloading)
				{
					break;
				}
				this.firing = true;
				if (this.playerControl != null)
				{
					this.playerControl.firing = true;
				}
				this.CenterCast();
				this.clipSize--;
				yield return new WaitForSeconds(this.fireDelay);
			}
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.Auto)
		{
			if (this.clipSize <= 0 || this.reloading)
			{
				yield break;
			}
			this.firing = true;
			if (this.playerControl != null)
			{
				this.playerControl.firing = true;
			}
			this.CenterCast();
			this.clipSize--;
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.Spray)
		{
			// Spray casts up to five rays in the same frame, each scattered on its own in
			// WeaponCast. It removes a single round from clipSize for the whole volley.
			for (int j = 0; j < 5; j++)
			{
				if (this.clipSize <= 0 || this.reloading)
				{
					break;
				}
				this.firing = true;
				if (this.playerControl != null)
				{
					this.playerControl.firing = true;
				}
				this.CenterCast();
			}
			this.clipSize--;
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.Grenade)
		{
			this.firing = true;
			if (this.playerControl != null)
			{
				this.playerControl.firing = true;
			}
			// The throwable and each placed or thrown item spawn in their own coroutines after a
			// short delay, while the round is counted at once.
			this.StartCoroutine(this.GrenadeToss(startCookTime));
			this.clipSize--;
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.C4)
		{
			this.firing = true;
			if (this.playerControl != null)
			{
				this.playerControl.firing = true;
			}
			this.StartCoroutine(this.C4Toss());
			this.clipSize--;
			if (this.fireMode == FireMode.C4)
			{
				this.playerHud.helperText = "Press [F] twice to detonate C4";
			}
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.Claymore)
		{
			this.firing = true;
			if (this.playerControl != null)
			{
				this.playerControl.firing = true;
			}
			this.StartCoroutine(this.SetClaymore());
			this.clipSize--;
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.Launcher)
		{
			this.firing = true;
			if (this.playerControl != null)
			{
				this.playerControl.firing = true;
			}
			this.Launcher();
			this.clipSize--;
			yield return new WaitForSeconds(this.fireDelay);
		}
		else if (this.fireMode == FireMode.SupplyBox)
		{
			this.firing = true;
			if (this.playerControl != null)
			{
				this.playerControl.firing = true;
			}
			this.StartCoroutine(this.ThrowSupplyBox());
			this.clipSize--;
			// The supply box clears hasAmmo at once; GiveAmmo or DeathReset sets it again.
			this.hasAmmo = false;
			yield return new WaitForSeconds(this.fireDelay);
		}
		this.firing = false;
		if (this.playerControl != null)
		{
			this.playerControl.firing = false;
		}
		if (this.playerControl != null)
		{
			this.playerWeapons.firing = false;
		}
		if (this.clipSize <= 0 && !this.reloading)
		{
			this.StartCoroutine(this.Reload());
		}
	}

	/// <summary>
	/// Throws a networked grenade in an arc towards the point under the crosshair, up to 35 units
	/// away. A longer hold carries it further: holding for 1.6 s gives distanceMod 0.8, and any
	/// hold under 1.2 s is clamped to 0.6.
	/// </summary>
	public virtual IEnumerator GrenadeToss( float startGrenadeToss )
	{
		yield return new WaitForSeconds(0.08f);
		GameObject newGrenade = PhotonNetwork.Instantiate(this.grenadeToThrow.name,myTransform.position,myTransform.rotation,0);
		Rigidbody newRigidbody = (Rigidbody) newGrenade.GetComponent(typeof(Rigidbody));
		PlayerExplosive playerExplosive = (PlayerExplosive) newGrenade.GetComponent(typeof(PlayerExplosive));
		playerExplosive.owner = playerControl.playerName;
		playerExplosive.team = playerControl.team;
		if (this.cook)
		{
			playerExplosive.cook = this.cook;
			playerExplosive.startTime = startGrenadeToss;
		}
		float distanceMod = Mathf.Clamp((Time.time - startGrenadeToss) / 2,0.6f,1);
		float fwdSpeed = 22;
		// Example: a target 30 units away with distanceMod 0.8 gives a distance of 24 and a flight
		// time of 24 / 22 ≈ 1.09 s. Half of that, 0.545 s, times default gravity gives about 5.35
		// units per second upward, added to a 22 unit-per-second push along the aim line.
		Vector3 targetDisp = GrenadeCast(35) - myTransform.position;
		float targetDistance = targetDisp.magnitude * distanceMod;
		Vector3 groundVelocity = targetDisp.normalized * fwdSpeed;
		float flightTime = targetDistance / fwdSpeed;
    	float timeToMaxHeight = flightTime / 2;
		Vector3 upwardVelocity = -Physics.gravity * timeToMaxHeight;
		Vector3 overallVelocity = groundVelocity + upwardVelocity;
		newRigidbody.velocity = overallVelocity;
	}

	public virtual IEnumerator SetClaymore()
	{
		yield return new WaitForSeconds(0.08f);
		// The claymore is set upright from the player's yaw alone, then slides gently towards the
		// aim point at 2 units per second. It is recorded in activeEquipment so the owner can find
		// it later.
		GameObject newClaymore = PhotonNetwork.Instantiate(this.grenadeToThrow.name,this.myTransform.position,Quaternion.Euler(new Vector3(-90,this.playerControl.transform.eulerAngles.y,0)),0);
		this.playerWeapons.activeEquipment.Add(newClaymore);
		Rigidbody newRigidbody = (Rigidbody) newClaymore.GetComponent(typeof(Rigidbody));
		Vector3 targetDisp = (GrenadeCast(35) - this.myTransform.position).normalized * 2;
		newRigidbody.velocity = targetDisp;
		PlayerExplosive playerExplosive = (PlayerExplosive) newClaymore.GetComponent(typeof(PlayerExplosive));
		playerExplosive.owner = playerControl.playerName;
		playerExplosive.team = playerControl.team;
		playerExplosive.playerWeapons = this.playerWeapons;
		playerExplosive.playerControl = this.playerControl;
	}

	/// <summary>
	/// Throws the C4 with the same arc maths as GrenadeToss, but with a forward speed of 8, one
	/// third of gravity and no cook scaling. For example, a target 16 units away gives a 2 s flight
	/// and about 3.27 units per second of lift.
	/// </summary>
	public virtual IEnumerator C4Toss()
	{
		yield return new WaitForSeconds(0.08f);
		GameObject newC4 = PhotonNetwork.Instantiate(this.grenadeToThrow.name,myTransform.position,myTransform.rotation,0);
		this.playerWeapons.activeEquipment.Add(newC4);
		Rigidbody newRigidbody = (Rigidbody) newC4.GetComponent(typeof(Rigidbody));
		PlayerExplosive playerExplosive = (PlayerExplosive) newC4.GetComponent(typeof(PlayerExplosive));
		playerExplosive.owner = playerControl.playerName;
		playerExplosive.team = playerControl.team;
		playerExplosive.playerWeapons = this.playerWeapons;
		playerExplosive.playerControl = this.playerControl;
		float fwdSpeed = 8;
		Vector3 targetDisp = GrenadeCast(35) - myTransform.position;
		float targetDistance = targetDisp.magnitude;
		Vector3 groundVelocity = targetDisp.normalized * fwdSpeed;
		float flightTime = targetDistance / fwdSpeed;
    	float timeToMaxHeight = flightTime / 2;
		Vector3 upwardVelocity = -Physics.gravity / 3 * timeToMaxHeight;
		Vector3 overallVelocity = groundVelocity + upwardVelocity;
		newRigidbody.velocity = overallVelocity;
	}

	/// <summary>
	/// Each gun keeps at most one supply box in the world, so any earlier box is destroyed across
	/// the network before the new one is thrown.
	/// </summary>
	public virtual IEnumerator ThrowSupplyBox()
	{
		yield return new WaitForSeconds(0.08f);
		if (this.activeSupplyBox)
		{
			PhotonNetwork.Destroy(this.activeSupplyBox);
		}
		GameObject newBox = PhotonNetwork.Instantiate(this.grenadeToThrow.name,myTransform.position,myTransform.rotation,0);
		this.playerWeapons.activeEquipment.Add(newBox);
		this.activeSupplyBox = newBox;
		Rigidbody newRigidbody = (Rigidbody) newBox.GetComponent(typeof(Rigidbody));
		Vector3 targetDisp = (GrenadeCast(35) - myTransform.position).normalized * 5;
		newRigidbody.velocity = targetDisp;
		PlayerSupplyBox playerSupplyBox = (PlayerSupplyBox) newBox.GetComponentInChildren(typeof(PlayerSupplyBox));
		playerSupplyBox.owner = playerControl.playerName;
		playerSupplyBox.team = playerControl.team;
	}

	/// <summary>
	/// Returns the world point under the screen centre, or, when nothing in layerMask lies within
	/// dist, a point dist ahead. That fallback moves the camera's gDefault child to local z = dist,
	/// and the object stays there after the call.
	/// </summary>
	public virtual Vector3 GrenadeCast( float dist )
	{
		Ray ray = this.cam.ScreenPointToRay(new Vector3(Screen.width / 2,Screen.height / 2,1));
		RaycastHit hit = default(RaycastHit);
		if (Physics.Raycast(ray, out hit, dist, this.layerMask))
		{
			return hit.point;
		}
		Vector3 defaultPos = this.playerCamera.gDefault.localPosition;
		defaultPos.z = dist;
		this.playerCamera.gDefault.localPosition = defaultPos;
		return this.playerCamera.gDefault.position;
	}

	/// <summary>
	/// Early exits cover three cases: the clip is already full, the clip has rounds but there are
	/// no spares, or a reload is already running. After a 0.2 s pause, Clip mode swaps in a whole
	/// clip, and Shell mode loads rounds one at a time.
	/// </summary>
	public virtual IEnumerator Reload()
	{
		if (this.clipSize == this.maxClipSize)
		{
			yield break;
		}
		if (this.clipSize > 0 && this.clips <= 0)
		{
			yield break;
		}
		if (this.reloading)
		{
			yield break;
		}
		this.reloading = true;
		yield return new WaitForSeconds(0.2f);
		if (this.reloadMode == ReloadMode.Clip)
		{
			// With nothing in reserve the weapon is marked empty and the owner switches weapons
			// through SelectWeapon(0,1).
			if (this.clips <= 0)
			{
				this.clipSize = 0;
				this.clips = 0;
				this.hasAmmo = false;
				this.SyncReload(false);
				if (this.playerWeapons != null)
				{
					this.playerWeapons.SelectWeapon(0,1);
				}
				yield break;
			}
			if (this.reloadSound)
			{
				this.mySoundControl.PlayThis(this.reloadSound);
			}
			// The 1 s reload is shown before the clip refills. Rounds still in the old clip are
			// discarded rather than returned to clips.
			this.SyncReload(true);
			yield return new WaitForSeconds(1);
			this.clipSize = this.maxClipSize;
			this.clips--;
			this.totalAmmo -= this.maxClipSize;
			this.SyncReload(false);
		}
		else
		{
			if (this.clips <= 0)
			{
				this.clipSize = 0;
				this.clips = 0;
				this.hasAmmo = false;
				this.SyncReload(false);
				this.playerWeapons.SelectWeapon(0,1);
				yield break;
			}
			// Each round takes 0.75 s. Loading stops when the weapon is put away (canFire false),
			// when the player presses fire (m1) or when the loose rounds run out. A trigger press
			// can therefore cut a shell reload short.
			int shellsNeeded = this.maxClipSize - this.clipSize;
			for (int i = 0; i < shellsNeeded; i++)
			{
				if (this.canFire)
				{
					this.SyncReload(true);
					this.clipSize++;
					this.clips--;
					yield return new WaitForSeconds(0.75f);
					this.SyncReload(false);
					if (this.playerControl.m1 || this.clips <= 0)
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			this.SyncReload(false);
		}
	}

	/// <summary>
	/// Keeps the gun's reloading flag and the owner's PlayerControl flags in step. Beginning a
	/// reload also clears startedReload.
	/// </summary>
	[RPC]
	public virtual void SyncReload( bool isReloading )
	{
		if (this.playerControl != null)
		{
			if (isReloading)
			{
				this.playerControl.startedReload = !isReloading;
			}
			this.playerControl.reloading = isReloading;
		}
		this.reloading = isReloading;
	}

	/// <summary>
	/// Always returns true. For a weapon with no reserve (maxClips 0), it refills the current clip;
	/// otherwise it adds clipsToGive, which counts loose rounds in Shell mode, and caps the total
	/// at maxClips. For example, 38 plus 5 against a cap of 40 becomes 40 and sets fullAmmo.
	/// </summary>
	public virtual bool GiveAmmo( int clipsToGive )
	{
		this.hasAmmo = true;
		if (this.maxClips == 0)
		{
			this.clipSize = this.maxClipSize;
		}
		else
		{
			this.clips += clipsToGive;
			if (this.clips >= this.maxClips)
			{
				this.fullAmmo = true;
				this.clips = this.maxClips;
			}
		}
		return true;
	}

	/// <summary>
	/// Spawns the projectile at the barrel and gives it a one-off velocity of launchForce towards
	/// whatever lies under the crosshair within 500 units.
	/// </summary>
	public virtual void Launcher()
	{
		GameObject newGrenade = PhotonNetwork.Instantiate(this.grenadeToThrow.name,this.emitter.position,this.emitter.rotation,0);
		Rigidbody newRigidbody = (Rigidbody) newGrenade.GetComponent(typeof(Rigidbody));
		newRigidbody.AddForce((GrenadeCast(500) - this.emitter.position).normalized * this.launchForce,ForceMode.VelocityChange);
		PlayerExplosive playerExplosive = (PlayerExplosive) newGrenade.GetComponent(typeof(PlayerExplosive));
		playerExplosive.owner = playerControl.playerName;
		playerExplosive.team = playerControl.team;
		playerExplosive.playerWeapons = this.playerWeapons;
		playerExplosive.playerControl = this.playerControl;
		this.mySoundControl.PlayThis();
	}

	/// <summary>
	/// Barrel mode casts along the emitter's forward direction; otherwise it casts through the
	/// screen centre. This first ray only finds the target point. If nothing is hit within 500
	/// units, no shot is traced at all, although DoFireStuff still uses up the round.
	/// </summary>
	public virtual void CenterCast()
	{
		Ray ray = default(Ray);
		if (this.fireFromBarrel)
		{
			ray = new Ray(emitter.position,this.emitter.position + this.emitter.forward - this.emitter.position);
		}
		else
		{
			ray = this.cam.ScreenPointToRay(new Vector3(Screen.width / 2,Screen.height / 2,0));
		}
		RaycastHit hit = default(RaycastHit);
		if (Physics.Raycast(ray, out hit, 500, this.layerMask))
		{
			this.StartCoroutine(this.WeaponCast(hit.point));
		}
	}

	/// <summary>
	/// Casts the actual shot towards targetPosition with random spread, then spawns hit effects,
	/// applies damage and sends the tracer RPC. The cast waits until the end of the frame, so every
	/// Spray ray started in one frame resolves together.
	/// </summary>
	public virtual IEnumerator WeaponCast( Vector3 targetPosition )
	{
		Material decalToDraw = default(Material);
		Ray ray = default(Ray);
		float scopeC = 1;
		if (!this.fireFromBarrel)
		{
			this.emitter.rotation = Quaternion.LookRotation(targetPosition - this.emitter.position);
			Vector3 divergence = Vector3.zero;
			if (this.playerControl)
			{
				if (this.playerControl.m2 || this.playerControl.scopeToggle)
				{
					scopeC = this.scopeControl;
				}
			}
			// Spread is in degrees, within ±accuracy / scopeC on each axis. With accuracy 2 and
			// scopeControl 4, aiming down the sights narrows it from ±2° to ±0.5°.
			divergence.x = (1 - 2 * Random.value) * (this.accuracy / scopeC);
			divergence.y = (1 - 2 * Random.value) * (this.accuracy / scopeC);
			this.emitter.Rotate(divergence);
			ray = new Ray(emitter.position,this.emitter.forward);
		}
		else
		{
			// Barrel-fired shots move accuracyMod sideways by up to ±accuracy / 20 and aim at it.
			// Because Settings places it accuracy units ahead, a larger accuracy value both
			// lengthens the aim line and widens the offset.
			scopeC = 20f;
			if (this.accuracyMod)
			{
				float offsetX = (1 - 2 * Random.value) * (this.accuracy / scopeC);
				Vector3 movementPos = this.accuracyMod.localPosition;
				movementPos.x = offsetX;
				this.accuracyMod.localPosition = movementPos;
				float offsetY = (1 - 2 * Random.value) * (this.accuracy / scopeC);
				movementPos = this.accuracyMod.localPosition;
				movementPos.y = offsetY;
				this.accuracyMod.localPosition = movementPos;
			}
			ray = new Ray(emitter.position,this.accuracyMod.position - this.emitter.position);
		}
		RaycastHit hit = default(RaycastHit);
		yield return new WaitForEndOfFrame();
		if (Physics.Raycast(ray, out hit, 500, this.layerMask))
		{
			Vector3 hitPoint = hit.point;
			string hitTag = hit.collider.tag;
			GameObject particleToSpawn = this.gameParticles.FindHitSurface(hitTag);
			// Bullet decals are drawn only for weapons held by a player, and only by the first
			// shot of a trigger pull that lands. A hit on flesh with no decal instead sprays blood
			// behind the target.
			if (this.firstShot && this.playerWeapons != null && this.playerControl != null)
			{
				decalToDraw = this.gameDecals.FindHitSurface(hitTag);
			}
			Quaternion hitNormal = Quaternion.FromToRotation(this.myTransform.up,hit.normal) * myTransform.rotation;
			if (particleToSpawn != null)
			{
				PhotonNetwork.Instantiate(particleToSpawn.name,hitPoint,hitNormal,0);
			}
			if (decalToDraw != null)
			{
				BulletMarks decal = (BulletMarks) ((GameObject) Instantiate(this.bulletMark,hitPoint,Quaternion.FromToRotation(Vector3.forward,-hit.normal))).GetComponent(typeof(BulletMarks));
				decal.GenerateDecal(decalToDraw,hit.collider.gameObject);
			}
			else if (hitTag == "Flesh")
			{
				this.StartCoroutine(this.BloodCastOff(hitPoint,emitter.forward));
			}
			string nameToUse = this.playerControl == null ? this.transform.root.gameObject.name : this.playerControl.playerName;
			// For most layers, damage goes to the Health found under the hit object's root. A gun
			// with no owner always deals damage. An owned gun hits other teams, and it hits
			// teammates unless their Health ignores friendly fire. Colliders on layer 16 are
			// damaged only through a Health on the collider itself.
			if (hit.collider.gameObject.layer != 16)
			{
				Health health = (Health) hit.collider.transform.root.GetComponentInChildren(typeof(Health));
				if (this.playerControl == null && health)
				{
					health.ApplyDamage(this.damage,this.transform.root,this.myTransform.root.gameObject.name,hit,10,false);
				}
				else if (health && this.playerControl.team != health.team)
				{
					health.ApplyDamage(this.damage,this.transform.root,this.playerControl.playerName,hit,10,false);
				}
				else if (health && !health.ignoreFriendlyFire)
				{
					health.ApplyDamage(this.damage,this.transform.root,this.playerControl.playerName,hit,10,false);
				}
			}
			else
			{
				Health shieldHealth = (Health) hit.collider.GetComponent(typeof(Health));
				if (shieldHealth)
				{
					shieldHealth.ApplyDamage(this.damage,this.transform.root,nameToUse,hit,10,false);
				}
			}
			this.photonView.RPC("NetworkLine",PhotonTargets.All,hitPoint);
			this.firstShot = false;
			this.playerCamera.Kick(this.kickBack);
			if (isShotgun)
			{
				this.playerControl.StartCoroutine(this.playerControl.ShotgunCock());
			}
			// The push on the hit rigidbody waits one frame after the damage is applied.
			yield return null;
			if (hit.rigidbody)
			{
				hit.rigidbody.AddForce((hitPoint - this.emitter.position).normalized * 2,ForceMode.VelocityChange);
			}
		}
	}

	/// <summary>
	/// Continues the bullet's direction from a flesh hit for up to 15 units and leaves a randomly
	/// chosen blood decal, scaled 1 to 2 times, on whatever it meets.
	/// </summary>
	[RPC]
	public virtual IEnumerator BloodCastOff( Vector3 point, Vector3 dir )
	{
		yield return null;
		Ray ray = new Ray(point,dir);
		RaycastHit hit = default(RaycastHit);
		if (Physics.Raycast(ray, out hit, 15,this.bloodLayerMask))
		{
			// Random.Range with ints never returns its upper bound, so the index stays inside the
			// loaded material array.
			int randomMark = Random.Range(0,this.bloodDecalToDraw.Length);
			Vector3 targetPoint = hit.point;
			Quaternion hitRotation = Quaternion.FromToRotation(this.myTransform.up,hit.normal) * myTransform.rotation;
			BulletMarks decal = (BulletMarks) ((GameObject) Instantiate(this.bloodMark,targetPoint,Quaternion.FromToRotation(Vector3.forward,-hit.normal))).GetComponent(typeof(BulletMarks));
			decal.transform.localScale = decal.transform.localScale * Random.Range(1f,2f);
			yield return null;
			decal.GenerateDecal(this.bloodDecalToDraw[randomMark],hit.collider.gameObject);
		}
	}

	/// <summary>
	/// Lights the muzzle flash for two frames; the flashing flag stops overlapping calls from
	/// switching the light off early.
	/// </summary>
	public virtual IEnumerator FlashMuzzleLight()
	{
		if (this.flashing)
		{
			yield break;
		}
		this.flashing = true;
		this.muzzleFlashLight.enabled = true;
		yield return null;
		yield return null;
		this.muzzleFlashLight.enabled = false;
		this.flashing = false;
	}

	/// <summary>
	/// Removes this gun's supply box and refills the ammo. A pickup copy is then dropped if one is
	/// set, and because the refill comes first, the dropped pickup reports full ammo.
	/// </summary>
	public virtual void DeathReset()
	{
		Debug.Log("Death Weapon");
		if (this.activeSupplyBox)
		{
			PhotonNetwork.Destroy(this.activeSupplyBox);
		}
		this.hasAmmo = true;
		this.clipSize = this.maxClipSize;
		this.clips = this.maxClips;
		this.firing = false;
		if (this.pickUpVersion)
		{
			this.DropWeapon();
		}
		this.SyncReload(false);
	}

	/// <summary>
	/// Spawns the networked pickup version at the weapon's pose and passes on its ammo, slot and
	/// array position. It is then thrown gently forward from the player with a random spin of up to
	/// 5 on each axis.
	/// </summary>
	public virtual void DropWeapon()
	{
		this.SyncReload(false);
		this.droppedWeapon = (PlayerPickup) PhotonNetwork.Instantiate(this.pickUpVersion.name,myTransform.position,myTransform.rotation,0).GetComponent(typeof(PlayerPickup));
		this.droppedWeapon.TellAmmo(this.clipSize,this.clips);
		this.droppedWeapon.TellInfo(this.weaponSlot,this.positionInArray);
		Rigidbody newRigidbody = (Rigidbody) this.droppedWeapon.GetComponent(typeof(Rigidbody));
		newRigidbody.AddForce(this.playerControl.transform.forward * 2,ForceMode.VelocityChange);
		newRigidbody.AddTorque(new Vector3(Random.Range(-5f,5f),Random.Range(-5f,5f),Random.Range(-5f,5f)),ForceMode.VelocityChange);
	}

	/// <summary>
	/// Fires one Emit on each cached child particle emitter and flashes the muzzle light when the
	/// weapon has one.
	/// </summary>
	[RPC]
	public virtual void WeaponEffects()
	{
		for (int i = 0; i < particles.Length; i++)
		{
			UnityRuntimeServices.Invoke(particles[i],"Emit",new object[0], typeof(MonoBehaviour));
		}
		if (this.hasLight)
		{
			this.StartCoroutine(this.FlashMuzzleLight());
		}
	}

	/// <summary>
	/// Destroys this object on every client.
	/// </summary>
	public virtual void Detonate()
	{
		this.photonView.RPC("NetworkDestroy",PhotonTargets.All,new object[0]);
	}

	[RPC]
	public virtual void NetworkDestroy()
	{
		Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Shows or hides this weapon for everyone. Enabling also copies its reload mode, type, scope
	/// and crosshair settings into PlayerWeapons. A new selection, as opposed to an update, plays
	/// the draw animation and reloads if the clip is empty while spares remain.
	/// </summary>
	public virtual void EnableWeapon( bool e, bool isUpdate )
	{
		if (this.flashLightGO != null)
		{
			this.flashLightGO.active = e;
		}
		if (e)
		{
			this.playerWeapons.reloadMode = this.reloadMode;
			this.playerWeapons.weaponType = this.wType;
			this.playerWeapons.scopedWeapon = this.goesToScope;
			this.playerWeapons.scopePower = this.scopePower;
			if (this.crosshair)
			{
				this.playerWeapons.playerGUI.drawCrosshair = true;
			}
			else
			{
				this.playerWeapons.playerGUI.drawCrosshair = false;
			}
			if (!isUpdate)
			{
				this.playerWeapons.StartCoroutine(this.playerWeapons.PullOut());
				if (this.clipSize <= 0 && this.clips > 0)
				{
					this.StartCoroutine(this.Reload());
				}
			}
		}
		// The primary weapon is never hidden; it moves between the hand and the back. Other slots
		// are hidden by turning their renderers off.
		if (this.weaponSlot != 0)
		{
			this.photonView.RPC("UpdateViz",PhotonTargets.All,e);
		}
		else
		{
			this.photonView.RPC("UpdatePrimaryPosition",PhotonTargets.All,e);
		}
	}

	/// <summary>
	/// Toggles every cached renderer and the canFire flag together.
	/// </summary>
	[RPC]
	public virtual void UpdateViz( bool e )
	{
		for (int i = 0; i < this.myRenderers.Length; i++)
		{
			this.myRenderers[i].enabled = e;
		}
		this.canFire = e;
	}

	/// <summary>
	/// Moves the weapon to the hand when it is active, or to the back bone at the configured
	/// backPosition and backRotation when it is stowed; canFire follows.
	/// </summary>
	[RPC]
	public virtual void UpdatePrimaryPosition( bool e )
	{
		if (e)
		{
			this.myTransform.parent = this.hand;
			this.myTransform.localPosition = Vector3.zero;
			this.myTransform.localEulerAngles = Vector3.zero;
		}
		else
		{
			this.myTransform.parent = this.back;
			this.myTransform.localPosition = this.backPosition;
			this.myTransform.localEulerAngles = this.backRotation;
		}
		this.canFire = e;
	}

	/// <summary>
	/// Runs on every client for each shot that hits: it plays the shot sound, shows effects on
	/// remote copies or on the shooter's first shot, and draws a tracer from the barrel to the hit
	/// point for 0.05 s.
	/// </summary>
	[RPC]
	public virtual IEnumerator NetworkLine( Vector3 end )
	{
		if (this.mySoundControl != null)
		{
			this.mySoundControl.PlayThis();
		}
		if (this.firstShot || !this.photonView.isMine)
		{
			this.WeaponEffects();
		}
		VectorLine line = new VectorLine("Tracer",new Vector3[]{emitter.position,end},this.tracerMat,2);
		Vector.DrawLine3DAuto(line);
		yield return new WaitForSeconds(0.05f);
		Vector.DestroyLine(ref line);
	}

	/// <summary>
	/// Flips every bit of the shot mask, so that when this is called the casts hit exactly the
	/// layers that were excluded before.
	/// </summary>
	public virtual void Main()
	{
		this.layerMask = ~this.layerMask;
	}
}
