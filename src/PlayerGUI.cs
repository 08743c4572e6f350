/*
 * Draws the local player's in-match GUI: picking a team, choosing a loadout with a 3D preview, the
 * options window, scoreboards, chat and the crosshair. OnGUI checks a set of mode flags (gameOver,
 * options, pickTeam, weaponSelect, spectate, starting) on every GUI event to decide which screen
 * to draw. Button handlers change those flags, call into the player's weapon, control and camera
 * components, and start coroutines such as WeaponSelect, WaitForRoundStart and WaitForSpawn.
 * Loadouts are stored in PlayerPrefs as five numbered slots, each holding indices into the
 * GunManager weapon arrays. Chat lines are split into chunks, only the five newest are kept, and
 * they travel through Photon RPCs. Awake must resolve the scene objects and components before
 * Start and OnGUI use them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PlayerGUI : MonoBehaviour{
	
	/// <summary>
	/// Chooses which of the three loadout lists is shown. TooltipWindow receives its int value as
	/// the slot and reads 0 as primary, 1 as secondary and 2 as equipment, so the tab values must
	/// match those numbers.
	/// </summary>
	public WeaponSelectionTab weaponSelectionTab;
	/// <summary>
	/// Static, so every instance shares it. Nothing in this class assigns it; OnGUI draws it at the
	/// top of the screen only while gameOver is set, twice, in two skin styles at the same rect.
	/// </summary>
	public static string winner = "";
	
	/// <summary>
	/// Five loadout slots. Each slot stores indices into GunManager.primaryWeapons,
	/// secondaryWeapons and equipment rather than prefabs. They are read and written under
	/// PlayerPrefs keys that end in the slot number, for example "loadoutPrimary3".
	/// </summary>
	public LoadoutPref[] loadoutPref = new LoadoutPref[5];
	
	/// <summary>
	/// Created in Awake only when the game type is Zombies and stays null otherwise.
	/// IsZombieWeaponUnlocked treats null as "nothing unlocked", so in other modes the lists show
	/// only owned weapons.
	/// </summary>
	Dictionary<string, int> zombieUnlockedWeapons;
	
	//other stuff
	public Color teamChatColor;
	
	/// <summary>
	/// Choose the extra objective column in MarineScoreBoard and InsurgentScoreBoard: ctf shows
	/// Captures, and sd shows Com Damage when ctf is false.
	/// </summary>
	bool ctf = false;
	bool sd = false;
	
	public GUISkin skin;
	public Texture2D whiteBar;
	
	public Preview preview;
	public RenderTexture previewRTT, fpsHandsRTT;
	public Texture2D rotateIcon;
	/// <summary>
	/// Set when a living player presses Change Loadout and cleared in HasDied. The saved loadout is
	/// applied elsewhere at the next respawn.
	/// </summary>
	public bool needToChangeLoadout;
	/// <summary>
	/// The words of the chat line being sent, split on single spaces. ReadChatInput fills it before
	/// the command checks run, and CheckForWhisper and CheckForReply index into it.
	/// </summary>
	string[] input;
	/// <summary>
	/// The sender of the last private message received, set in SendPrivateMessage. The /r and
	/// /reply commands send to this player.
	/// </summary>
	PhotonPlayer replyTarget;
	string replyName;
	/// <summary>
	/// Collects the body of a whisper or reply, one word at a time with a trailing space after
	/// each. ReadChatInput empties it before every send so earlier text doesn't carry over.
	/// </summary>
	string newMessage;
	bool canChat = true;
	/// <summary>
	/// True from the start of WaitForSpawn until half of health.deathTime has passed. While it is
	/// set, Save and Close in the options window returns to the team panel instead of weapon
	/// selection, and it affects when the chat bar keeps focus.
	/// </summary>
	bool waitingForWeaponSelect;
	/// <summary>
	/// Becomes true as soon as any weapon is clicked in a list and is reset when weapon selection
	/// is reopened. In Zombies it only switches the purchase button label between ammo alone and
	/// new weapons plus ammo.
	/// </summary>
	bool changedSelection = false;
	
	/// <summary>
	/// starting stays true until the first spawn and picks the team buttons and the Spawn button
	/// over the in-match menu and Change Loadout. typing means the chat text field is active.
	/// </summary>
	public bool starting = true, typing;
	public bool drawCrosshair;
	/// <summary>
	/// Crosshair bloom stages, from tightest to widest. xhs indexes into this array and is kept
	/// between 0 and Length - 1 by CrosshairUp and CrosshairDown.
	/// </summary>
	public Texture2D[] crosshair;
	public OptionType optionType;
	
	string chatInput = "";
	int xhs = 0;
	float lastUpdateTime;
	/// <summary>
	/// 0 sends chat to all players. 1 sends to the team and tints the text field with
	/// teamChatColor.
	/// </summary>
	int talkMode = 0;
	int selectedTooltip = -1;
	/// <summary>
	/// Which weapon TooltipWindow last loaded stats for. Both start at -1 so the first hover always
	/// loads a gun, and any change of slot or index reloads it and restarts the bar animation.
	/// </summary>
	int lastTooltipSlot = -1,lastTooltipIndex = -1;
	PlayerGun lastTooltipGun;
	string lastTooltipName;
	/// <summary>
	/// Current pixel widths of the four tooltip stat bars. SmoothBarSize animates them and
	/// TooltipWindow resets them to 0 when a different weapon is hovered.
	/// </summary>
	float damageSize,fireDelaySize,clipBarSize,accuracySize;
	
	//used for setting their loadout
	public int selectedLoadout;
	/// <summary>
	/// The selected prefab for each slot: 0 primary, 1 secondary, 2 equipment. positionInArray
	/// holds the matching GunManager indices. Both are passed together to PlayerWeapons.SetWeapons
	/// or UpdateWeapons, so they must be changed as a pair.
	/// </summary>
	public GameObject[] weapons;
	public int[] positionInArray;
	
	//Scoreboards
	public bool sort = true;
	public bool spinning;
	/// <summary>
	/// A bottom-left-origin screen position. OnGUI subtracts its y from Screen.height to turn it
	/// into GUI coordinates and centres a 250 by 75 helperText box on it.
	/// </summary>
	public Vector3 pickUpPosition;
	public string helperText;
	
	//player stuff
	public float lastDeathTimer = -1;
	/// <summary>
	/// Options window rect. OptionsWindow re-centres it every call and zeroes its height on each
	/// tab change so the layout window shrinks to fit the new tab.
	/// </summary>
	Rect oRect;
	Transform spectateStart;
	/// <summary>
	/// Must equal one of the case strings in FindGameTypeScoreboard. Any other value draws no
	/// scoreboard and logs a message on every GUI event while the scoreboard would show.
	/// </summary>
	public string gameTypeScoreboard;//use this var to log what scoreboard to draw
	
	int prevMode = 1;
	int serverInfoMode = 1;
	
	GameRules gameRules;
	Health health;
	
	//refs
	public PhotonView photonView;
	public PlayerCamera playerCamera;
	Transform localTransform;
	public PlayerWeapons playerWeapons;
	public PlayerControl playerControl;
	
	//used for drawing menus
	public bool weaponSelect, pickTeam, options;//menus
	
	/// <summary>
	/// The crosshair bloom changes by at most one stage per updateFrequency seconds, measured from
	/// lastCrosshairChange.
	/// </summary>
	float lastCrosshairChange, updateFrequency = 0.5f;//crosshair bloom
	
	GUITexture crosshairTexture, scopeTexture;
	GUITexture bloodGradiantTexture;
	bool gameOver;
	
	string serverName;
	Vector2 mScroll = Vector2.zero;
	Vector2 iScroll = Vector2.zero;
	Vector2 dmScroll = Vector2.zero;
	
	Vector2 primaryScroll = Vector2.zero;
	Vector2 secondaryScroll = Vector2.zero;
	Vector2 equipmentScroll = Vector2.zero;
	
	
	Vector2 messageScroll = Vector2.zero;
	Vector2 playerScroll = Vector2.zero;

	/// <summary>
	/// GUILayout.Window returns the moved or resized rect, so these fields are written back after
	/// every window call to keep the window's position between events.
	/// </summary>
	Rect serverInfoWindowRect;
	Rect serverKickWindowRect;
	/// <summary>
	/// Chat history shown in ServerInfoWindow. PostMessage drops the oldest entry once there are
	/// more than five.
	/// </summary>
	List<ChatMessage> messages = new List<ChatMessage>();
	Rect dmWindowRect, mWindowRect = new Rect(0, 0, 500, 200), iWindowRect = new Rect(0, 0, 500, 200);
	
	PlayerHUD playerHud;
	GameSetup gameSetup;
	PostProcessControl postProcessControl;
	
	public bool enableShadows = true, enableAF = true;
	/// <summary>
	/// LoadOptions sets these from PlayerPrefs, and OptionsWindow updates them when a toggle
	/// changes.
	/// </summary>
	public bool ccc = true, fxaa = true, vignetting = true, ssao = true;
	Resolution[] resolutions;
	
	/// <summary>
	/// When true, OnGUI draws a red full-width bar with errorBannerText and a Dismiss button that
	/// clears this flag. CheckGameVersion sets it.
	/// </summary>
	bool warningBanner;
	string errorBannerText = "";
	/// <summary>
	/// When the player last switched teams. The Switch Team button stays disabled until more than
	/// 10 seconds have passed since then.
	/// </summary>
	float lastSwitchTime;
	
	Vector2 fullScreenScroll = Vector2.zero;
	Vector2 texQualityScroll = Vector2.zero;
	Vector2 movementScroll = Vector2.zero;
	Vector2 combatScroll = Vector2.zero;
	Vector2 miscScroll = Vector2.zero;
	
	/// <summary>
	/// Each rect reads its own default width of 0 here. The info rect becomes (Screen.width, 0)
	/// with width 0 and height 130. The kick rect gets width 135 (130 + 5) and height 0.
	/// GUILayout.Window grows zero sizes to fit the content, and BindWindow pulls the windows back
	/// on screen.
	/// </summary>
	public PlayerGUI(){
		serverInfoWindowRect = new Rect(Screen.width - serverInfoWindowRect.width, 0, 0, 130);
		serverKickWindowRect = new Rect(Screen.width - serverKickWindowRect.width, 0, serverInfoWindowRect.height + 5, 0);
	}

	
	/// <summary>
	/// Looks up scene objects by name and components on this object and the main camera. HUD
	/// textures, game rules, the room name and the zombie unlock table are resolved only when a
	/// "Rules" object exists, so without it those fields stay null.
	/// </summary>
	public void Awake(){
		
		// Components as fractions of 255: about (0.31, 0.98, 1.0), a light cyan used for team
		// chat.
		teamChatColor = new Color(80 / 255f, 250 / 255f, 1);
		preview = (Preview)GameObject.Find("3dPreview").GetComponent(typeof(Preview));
		previewRTT = preview.previewRTT;
		skin = (GUISkin)Resources.Load("Skin");
		photonView = PhotonView.Get(this);
		// Three entries, one per loadout slot, indexed as in SetUserLoadouts.
		weapons = new GameObject[3];
		positionInArray = new int[3];
		gameSetup = (GameSetup)GetComponent(typeof(GameSetup));
		playerCamera = (PlayerCamera)Camera.main.GetComponent(typeof(PlayerCamera));
		playerHud = (PlayerHUD)playerCamera.GetComponent(typeof(PlayerHUD));
		postProcessControl = (PostProcessControl)playerCamera.GetComponent(typeof(PostProcessControl));
		spectateStart = (Transform)GameObject.Find("SpectateStart").GetComponent(typeof(Transform));
		rotateIcon = Resources.Load("HUDIcons/rotate", typeof(Texture2D)) as Texture2D;
		
		if(GameObject.Find("Rules")!=null){
			serverName = PhotonNetwork.room.name;
			gameRules = (GameRules)GameObject.Find("Rules").GetComponent(typeof(GameRules));
			if(gameRules._gameType==GameType.Zombies){
				zombieUnlockedWeapons = new Dictionary<string, int>();
			}
			resolutions = Screen.resolutions;
			crosshairTexture = (GUITexture)GameObject.Find("Crosshair").GetComponent(typeof(GUITexture));
			scopeTexture = (GUITexture)GameObject.Find("Scope").GetComponent(typeof(GUITexture));
			bloodGradiantTexture = (GUITexture)GameObject.Find("BloodGradiant").GetComponent(typeof(GUITexture));
			fpsHandsRTT = (RenderTexture)Resources.Load("FPSHands", typeof(RenderTexture));
		}
		
	}
	
	/// <summary>
	/// Opens on the team-picking panel and centres the zero-size options rect. It calls
	/// postProcessControl.Model(true), which the menus later undo with Model(false) when returning
	/// to play. It then loads the graphics options and starts the version check.
	/// </summary>
	public void Start (){
		pickTeam = true;
		
		oRect = new Rect(Screen.width / 2, Screen.height / 2, 0, 0);
		
		postProcessControl.Model(true);
		
		LoadOptions();
		
		StartCoroutine(CheckGameVersion());
	}
	
	
	public void LoadOptions (){
		// Each stored int becomes true only when it is non-zero. A missing key reads as 0, so each
		// effect starts off until it has been saved as on. The four flags are then applied
		// together with the current shadow and filtering settings.
		int startCCC = PlayerPrefs.GetInt("ccc", 0);
		if(startCCC == 0) ccc = false;
		else ccc = true;
		
		int startFXAA = PlayerPrefs.GetInt("fxaa", 0);
		if(startFXAA == 0) fxaa = false;
		else fxaa = true;
		
		int startVignetting = PlayerPrefs.GetInt("vignetting", 0);
		if(startVignetting == 0) vignetting = false;
		else vignetting = true;
		
		int startSSAO = PlayerPrefs.GetInt("ssao", 0);
		if(startSSAO == 0) ssao = false;
		else ssao = true;
		
		_QualityControl.ApplyOptions(ccc, fxaa, vignetting, ssao, _QualityControl.enableShadows, QualitySettings.shadowDistance, QualitySettings.shadowCascades, _QualityControl.enableAF, false);
	}
	
	
	public void SetUserLoadouts (){
		// Reads all five slots. Missing keys default to index 0 and the name "New Loadout i".
		// Stored indices must be valid for the current GunManager arrays, because they are used as
		// array indices just below.
		for(int i=0;i<loadoutPref.Length;i++){
			loadoutPref[i].loadoutName = PlayerPrefs.GetString("loadoutName" + i, "New Loadout " + i);
			loadoutPref[i].loadoutPrimary = PlayerPrefs.GetInt("loadoutPrimary" + i, 0);
			loadoutPref[i].loadoutSecondary = PlayerPrefs.GetInt("loadoutSecondary" + i, 0);
			loadoutPref[i].loadoutEquipment = PlayerPrefs.GetInt("loadoutEquipment" + i, 0);
		}
		// Always starts from slot 0 and copies that slot's prefabs and indices into weapons and
		// positionInArray.
		selectedLoadout = 0;
		weapons[0] = GunManager.primaryWeapons[loadoutPref[selectedLoadout].loadoutPrimary].prefab;
		weapons[1] = GunManager.secondaryWeapons[loadoutPref[selectedLoadout].loadoutSecondary].prefab;
		weapons[2] = GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].prefab;
		positionInArray[0] = loadoutPref[selectedLoadout].loadoutPrimary;
		positionInArray[1] = loadoutPref[selectedLoadout].loadoutSecondary;
		positionInArray[2] = loadoutPref[selectedLoadout].loadoutEquipment;
	}
	
	public void ApplyUserLoadouts (){
		// The exact mirror of SetUserLoadouts' keys, plus "selectedLoadout". It runs whenever a
		// spawn, change or purchase button commits the selection.
		for(int i=0;i<loadoutPref.Length;i++){
			PlayerPrefs.SetString("loadoutName" + i, loadoutPref[i].loadoutName);
			PlayerPrefs.SetInt("loadoutPrimary" + i, loadoutPref[i].loadoutPrimary);
			PlayerPrefs.SetInt("loadoutSecondary" + i, loadoutPref[i].loadoutSecondary);
			PlayerPrefs.SetInt("loadoutEquipment" + i, loadoutPref[i].loadoutEquipment);
		}
		PlayerPrefs.SetInt("selectedLoadout", selectedLoadout);
	}
	
	/// <summary>
	/// Coroutine that opens weapon selection for the player transform t. Each frame it re-queries
	/// whichever of PlayerWeapons, PlayerControl and Health is still missing, and leaves the loop
	/// only after a yield once all three are present. It then loads the loadouts, waits one more
	/// frame and opens the selection with a preview of the primary weapon.
	/// </summary>
	public IEnumerator WeaponSelect (Transform t, int version) {
		localTransform = t;
		playerWeapons = (PlayerWeapons)localTransform.GetComponent(typeof(PlayerWeapons));
		playerControl = (PlayerControl)localTransform.GetComponent(typeof(PlayerControl));
		health = (Health)localTransform.GetComponent(typeof(Health));
		while (true) {
			if (!playerWeapons)
				playerWeapons = (PlayerWeapons)localTransform.GetComponent(typeof(PlayerWeapons));
			if (!playerControl)
				playerControl = (PlayerControl)localTransform.GetComponent(typeof(PlayerControl));
			if (!health)
				health = (Health)localTransform.GetComponent(typeof(Health));
			yield return null;
			if (playerWeapons && playerControl && health)
				break;
		}
		
		SetUserLoadouts();
		
		yield return null;
		
		
		weaponSelect = true;
		preview.Settings(GameSetup.team, version);
		int startingPreviewAnimation = 0;
		// The preview animation index depends on the weapon: 3 for "Riot Shield", otherwise 0. The
		// list clicks and tab buttons use the same rule.
		if(GunManager.primaryWeapons[loadoutPref[selectedLoadout].loadoutPrimary].thisName=="Riot Shield") startingPreviewAnimation = 3;
		else startingPreviewAnimation = 0;
		preview.SpawnPreviewWeapon(GunManager.primaryWeapons[loadoutPref[selectedLoadout].loadoutPrimary].prefab, startingPreviewAnimation);
		// Starts the 3-second lockout during which the Spawn and Change Loadout buttons show a
		// countdown instead of working.
		lastDeathTimer = Time.time;
	}
	
	
	/// <summary>
	/// Runs for every GUI event. gameOver shows only the winner and the scoreboard. Otherwise
	/// options, pickTeam and weaponSelect choose a menu. With none of them open, the crosshair is
	/// drawn. The hint text, warning banner, scoreboard or chat and the death message follow below.
	/// </summary>
	public void OnGUI (){
		GUI.skin = skin;
		
		// After the round ends, the scoreboard is centred and the cursor freed only while
		// playerControl.sb is set and no menu is open.
		if(gameOver){
			if(playerControl && playerControl.sb && !options && !weaponSelect){
				Screen.showCursor = true;
				Screen.lockCursor = false;
				FindGameTypeScoreboard(gameTypeScoreboard);
				// The free-for-all window is centred 65 px above the screen middle. The two team
				// windows sit at middle - 300 and middle - 25. These offsets differ from the
				// in-match ones further down.
				if(gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding || gameRules._gameType == GameType.Zombies){
					dmWindowRect = new Rect(Screen.width / 2 - dmWindowRect.width / 2, Screen.height / 2 - dmWindowRect.height / 2 - 65, dmWindowRect.width, dmWindowRect.height);
				}
				else if(gameRules._gameType == GameType.TeamDeathmatch || gameRules._gameType == GameType.CaptureTheFlag || gameRules._gameType == GameType.SearchAndDestroy){
					mWindowRect = new Rect(Screen.width / 2 - mWindowRect.width / 2, Screen.height / 2 - 300, mWindowRect.width, mWindowRect.height);
					iWindowRect = new Rect(Screen.width / 2 - iWindowRect.width / 2, Screen.height / 2 - 25, mWindowRect.width, mWindowRect.height);
				}
			}
			GUI.Label(new Rect(0, 25, Screen.width, 50), winner, skin.customStyles[19]);
			GUI.Label(new Rect(0, 25, Screen.width, 50), winner, skin.customStyles[18]);
		}
		else{
			// Window id 2 is also used by the Marines scoreboard, but that scoreboard is drawn
			// only while options is false.
			if(options){
				GUILayout.Label("Server Name: " + PhotonNetwork.room.name);
				oRect = GUILayout.Window(2, oRect, OptionsWindow, "Options");
			}
			if(pickTeam){
				Screen.showCursor = true;
				Screen.lockCursor = false;
				GUI.UnfocusWindow();
				GUI.Box(new Rect(Screen.width / 2 - 225,Screen.height / 2 - 100, 450, 200), "");
				if(PhotonNetwork.room!=null)
				GUILayout.Label("Server Name: " + PhotonNetwork.room.name);
				// A player joining a Last Man Standing round already in progress, with no
				// PlayerControl yet, gets only Spectate, Options and Disconnect. The early return
				// skips the rest of OnGUI for this event.
				if(gameRules._gameType == GameType.LastManStanding && gameRules.gameStarted && !playerControl){
					GUILayout.BeginArea(new Rect(Screen.width / 2 - 225,Screen.height / 2 - 100, 450, 200));
					GUILayout.Space(20);
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					GUILayout.Label("Round is in progress.");
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.Space(15);
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Spectate",GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						// Spectating moves the camera to the SpectateStart transform, hides and
						// locks the cursor and closes the team panel.
						playerCamera.transform.position = spectateStart.position;
						playerCamera.transform.rotation = spectateStart.rotation;
						Screen.showCursor = false;
						Screen.lockCursor = true;
						postProcessControl.Model(false);
						pickTeam = false;
						playerCamera.spectate = true;
						GUI.UnfocusWindow();
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.Space(5);
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Options",GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						  pickTeam = false;
						  weaponSelect = false;
						  playerCamera.spectate = false;
						  options = true;
						  GUI.UnfocusWindow();
					}
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Disconnect",GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						PhotonNetwork.Disconnect();
						GUI.UnfocusWindow();
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					if(playerCamera.spectate){
						GUILayout.Space(5);
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						if(GUILayout.Button("Close",GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
							pickTeam = false;
							weaponSelect = false;
							playerHud.drawHud = true;
							ShowCrosshair();
							playerCamera.spectate = false;
							playerControl.myRigidbody.isKinematic = false;
							playerCamera.cameraLock = false;
							playerControl.canFire = true;
							postProcessControl.Model(false);
							GUI.UnfocusWindow();
							Screen.showCursor = false;
							Screen.lockCursor = true;
						}	
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					}
					GUILayout.EndArea();
					return;
				}
				GUILayout.BeginArea(new Rect(Screen.width / 2 - 225,Screen.height / 2 - 100, 450, 200));
				// Before the first spawn the panel offers team choice. After it, the in-match menu
				// is shown instead.
				if(starting){
					GUILayout.BeginVertical();
					GUILayout.FlexibleSpace();
					
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					// In team modes the buttons show head counts, and with auto-balance on the
					// larger team's button is greyed. Example: 5 Marines and 4 Insurgents gives
					// Marines 5 <= 4, false, so greyed, and Insurgents 5 >= 4, true, so enabled.
					// With equal counts both buttons work.
					if(gameRules._gameType != GameType.Deathmatch && gameRules._gameType != GameType.LastManStanding && gameRules._gameType != GameType.Zombies){
					if(gameSetup.totalMarines<=gameSetup.totalInsurgents || !gameRules.canAutoBalance){
						if(GUILayout.Button("Marines" + " (" + gameSetup.totalMarines + ")", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
							pickTeam = false;
							playerCamera.spectate = false;
							// The argument to gameSetup.Spawn follows the buttons: 1 Marines, 2
							// Insurgents, 3 Auto Assign.
							gameSetup.StartCoroutine(gameSetup.Spawn(1));
							GUI.UnfocusWindow();
						}	
					}
					else{
						// A greyed button is drawn in customStyles[24] and its return value is
						// ignored, so clicking it does nothing.
						GUILayout.Button("Marines" + " (" + gameSetup.totalMarines + ")", skin.customStyles[24], GUILayout.MinHeight(35), GUILayout.MaxWidth(150));	
					}
					}
					else{
						// Free-for-all modes show both buttons without counts or balancing.
						if(GUILayout.Button("Marines", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
							pickTeam = false;
							playerCamera.spectate = false;
							gameSetup.StartCoroutine(gameSetup.Spawn(1));
							GUI.UnfocusWindow();
						}
					}
					GUILayout.Space(10);
					if(gameRules._gameType != GameType.Deathmatch && gameRules._gameType != GameType.LastManStanding && gameRules._gameType != GameType.Zombies){
					if(gameSetup.totalMarines>=gameSetup.totalInsurgents || !gameRules.canAutoBalance){
						if(GUILayout.Button("Insurgents" + " (" + gameSetup.totalInsurgents + ")", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
							pickTeam = false;
							playerCamera.spectate = false;
							gameSetup.StartCoroutine(gameSetup.Spawn(2));
							GUI.UnfocusWindow();
						}
					}
					else{
						GUILayout.Button("Insurgents" + " (" + gameSetup.totalInsurgents + ")", skin.customStyles[24], GUILayout.MinHeight(35), GUILayout.MaxWidth(150));
					}
					
					}
					else{
						if(GUILayout.Button("Insurgents", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
							pickTeam = false;
							playerCamera.spectate = false;
							gameSetup.StartCoroutine(gameSetup.Spawn(2));
							GUI.UnfocusWindow();
						}
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.Space(10);
					
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Auto Assign", GUILayout.MinHeight(35), GUILayout.MaxWidth(150), GUILayout.MaxWidth(150))){
						pickTeam = false;
						playerCamera.spectate = false;
						gameSetup.StartCoroutine(gameSetup.Spawn(3));
						GUI.UnfocusWindow();
					}
					GUILayout.Space(10);
					if(GUILayout.Button("Spectate", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						playerCamera.transform.position = spectateStart.position;
						playerCamera.transform.rotation = spectateStart.rotation;
						Screen.showCursor = false;
						Screen.lockCursor = true;
						postProcessControl.Model(false);
						pickTeam = false;
						playerCamera.spectate = true;
						GUI.UnfocusWindow();
					}
					
					
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.Space(10);
					
					GUILayout.BeginHorizontal();
					GUILayout.Space(35);
					if(GUILayout.Button("Options", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						  pickTeam = false;
						  weaponSelect = false;
						  playerCamera.spectate = false;
						  options = true;
						  GUI.UnfocusWindow();
					}
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Disconnect", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						PhotonNetwork.Disconnect();
						GUI.UnfocusWindow();
					}
					GUILayout.Space(35);
					GUILayout.EndHorizontal();
					
					GUILayout.FlexibleSpace();
					GUILayout.EndVertical();
				}
				else{
					GUILayout.BeginVertical();
					GUILayout.FlexibleSpace();
					
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Weapon Select", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						 changedSelection = false;
						 pickTeam = false;
						 weaponSelect = true;
						 playerCamera.spectate = false;
						 GUI.UnfocusWindow();
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					
					// Team switching is offered only in team modes other than Zombies.
					if(gameRules._gameType != GameType.Deathmatch && gameRules._gameType != GameType.LastManStanding){
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						if(gameRules._gameType != GameType.Zombies){
						if(GameSetup.team==1){
							GUILayout.BeginVertical();
							// A Marine may switch only while Marines strictly outnumber
							// Insurgents, unless auto-balance is off. Example: 4 vs 4 is blocked
							// with the imbalance notice, and 5 vs 4 is allowed.
							if(gameSetup.totalMarines>gameSetup.totalInsurgents || !gameRules.canAutoBalance){
								GUILayout.BeginHorizontal();
								GUILayout.FlexibleSpace();
								// A 10-second cooldown after a switch. The label rounds the time
								// left with "f0", so 6.6 seconds shows as "7".
								if(Time.time-lastSwitchTime>10){
								if(GUILayout.Button("Switch Team", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
									lastSwitchTime = Time.time;
									// Lowers the old team's count locally before respawning on the
									// other team, then clears the current weapons and resets the
									// preview.
									gameSetup.totalMarines -= 1;
									gameSetup.StartCoroutine(gameSetup.Spawn(2));
									playerWeapons.ClearWeapons();
									pickTeam = false;
									playerCamera.spectate = false;
									preview.ResetPreview();
								}	
								}
								else{
								GUILayout.Button("Switch Team (" + (10 - (Time.time-lastSwitchTime)).ToString("f0") + ")", skin.customStyles[24], GUILayout.MinHeight(35), GUILayout.MaxWidth(150));
								}
								GUILayout.FlexibleSpace();
								GUILayout.EndHorizontal();
							}
							else{
								GUILayout.BeginHorizontal();
								GUILayout.FlexibleSpace();
								GUILayout.Button("Switch Team", skin.customStyles[24], GUILayout.MinHeight(35), GUILayout.MaxWidth(150));
								GUILayout.FlexibleSpace();
								GUILayout.EndHorizontal();
								GUILayout.Label("Switching teams would cause an imbalance");
							}
							GUILayout.EndVertical();
						}
						else if(GameSetup.team==2){
							GUILayout.BeginVertical();
							// The same rule as for Marines, mirrored: an Insurgent may switch only
							// while Insurgents strictly outnumber Marines.
							if(gameSetup.totalMarines<gameSetup.totalInsurgents || !gameRules.canAutoBalance){
								GUILayout.BeginHorizontal();
								GUILayout.FlexibleSpace();
								if(Time.time-lastSwitchTime>10){
								if(GUILayout.Button("Switch Team", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
									lastSwitchTime = Time.time;
									gameSetup.totalInsurgents -= 1;
									gameSetup.StartCoroutine(gameSetup.Spawn(1));
									playerWeapons.ClearWeapons();
									pickTeam = false;
									playerCamera.spectate = false;
									preview.ResetPreview();
								}	
								}
								else{
								GUILayout.Button("Switch Team (" + (10 - (Time.time-lastSwitchTime)).ToString("f0") + ")", skin.customStyles[24], GUILayout.MinHeight(35), GUILayout.MaxWidth(150));
								}
								GUILayout.FlexibleSpace();
								GUILayout.EndHorizontal();
							}
							else{
								GUILayout.BeginHorizontal();
								GUILayout.FlexibleSpace();
								GUILayout.Button("Switch Team", skin.customStyles[24], GUILayout.MinHeight(35), GUILayout.MaxWidth(150));
								GUILayout.FlexibleSpace();
								GUILayout.EndHorizontal();
								GUILayout.Label("Switching teams would cause an imbalance");
							}
							GUILayout.EndVertical();
						}
						}
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
						GUILayout.FlexibleSpace();
					}
					
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Options", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						  pickTeam = false;
						  weaponSelect = false;
						  playerCamera.spectate = false;
						  options = true;
						  GUI.UnfocusWindow();
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Disconnect", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
						PhotonNetwork.Disconnect();
						GUI.UnfocusWindow();
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					
					GUILayout.Space(10);
					
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					// Returns to play: shows the HUD and crosshair, unfreezes the rigidbody,
					// unlocks the camera, re-enables firing and locks the hidden cursor.
					if(GUILayout.Button("Close", GUILayout.MinHeight(25), GUILayout.MaxWidth(140))){
						pickTeam = false;
						weaponSelect = false;
						playerHud.drawHud = true;
						ShowCrosshair();
						playerCamera.spectate = false;
						playerControl.myRigidbody.isKinematic = false;
						playerCamera.cameraLock = false;
						playerControl.canFire = true;
						postProcessControl.Model(false);
						GUI.UnfocusWindow();
						Screen.showCursor = false;
						Screen.lockCursor = true;
					}	
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					
					GUILayout.FlexibleSpace();
					GUILayout.EndVertical();
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndArea();
				// Only the master client sees the kick window (id 6). BindWindow keeps it on
				// screen.
				if(PhotonNetwork.isMasterClient)
					serverKickWindowRect = GUILayout.Window(6, BindWindow(serverKickWindowRect), KickPlayersWindow, "Kick Players");
			}
			else if(weaponSelect){
				if(PhotonNetwork.room!=null)
				GUILayout.Label("Server Name: " + PhotonNetwork.room.name);
				// The preview is enabled on the first weapon-selection event and disabled by
				// whichever button leaves the screen.
				if(!preview.isEnabled)
					preview.Enable();
				Screen.showCursor = true;
				Screen.lockCursor = false;
				GUILayout.BeginArea(new Rect((Screen.width - 550) / 2, (Screen.height - 515) / 2, 555, 128.33f));
				
				GUILayout.EndArea();
				// The main 560 by 405 area holds the weapon list on the left (x 0 to 250) and the
				// preview column (x 255 and beyond). It stays open until the last of the three
				// EndArea calls below.
				GUILayout.BeginArea(new Rect((Screen.width - 550) / 2, (Screen.height - 401.34f) / 2, 560, 405));
				
				if(weaponSelectionTab == WeaponSelectionTab.PrimaryTab){
					
					GUI.Box(new Rect(0, 5, 250, 336), "Primary", skin.customStyles[37]);
					GUILayout.BeginArea(new Rect(5, 5, 240, 400));
					GUILayout.Space(20);
					primaryScroll = GUILayout.BeginScrollView(primaryScroll, GUILayout.Height(314.5f));
					for(int i=0;i<GunManager.primaryWeapons.Length;i++){
						// Lists only weapons that are owned or unlocked for Zombies.
						if(!GunManager.primaryWeapons[i].owned && !IsZombieWeaponUnlocked(GunManager.primaryWeapons[i].thisName)){
							continue;
						}
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						GUILayout.BeginVertical(skin.GetStyle("Box"));
						GUILayout.Label(GunManager.primaryWeapons[i].thisName);
						// The current choice is matched by comparing the entry's thisName with the
						// selected prefab's name. It is drawn in customStyles[23] and can't be
						// clicked. Each icon's tooltip is its array index as text, which OnGUI
						// later parses to show TooltipWindow.
						if(weapons[0] && GunManager.primaryWeapons[i].thisName == weapons[0].name)
							GUILayout.Button(new GUIContent(GunManager.primaryWeapons[i].icon, "" + i), skin.customStyles[23], GUILayout.Height(50), GUILayout.Width(205));
						else if(GUILayout.Button(new GUIContent(GunManager.primaryWeapons[i].icon, "" + i), GUILayout.Height(50), GUILayout.Width(205))){
							if(!changedSelection)changedSelection = true;
							selectedTooltip = i;
							// A click updates the saved slot, the prefab, its index and the
							// preview together, so all of them keep pointing at the same weapon.
							loadoutPref[selectedLoadout].loadoutPrimary = i;
							weapons[0] = GunManager.primaryWeapons[i].prefab;
							positionInArray[0] = i;
							if(GunManager.primaryWeapons[i].thisName!="Riot Shield")preview.SpawnPreviewWeapon(GunManager.primaryWeapons[i].prefab, 0);
							else preview.SpawnPreviewWeapon(GunManager.primaryWeapons[i].prefab, 3);
						}
						GUILayout.EndVertical();
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					}
					GUILayout.EndScrollView();
					GUILayout.Space(5);
					GUILayout.EndArea();
					
					// Tab buttons. Their preview animations are 1 for secondaries, and for
					// equipment 4 for "Claymore" or "C4", 5 for the two supply boxes and 2 for the
					// rest.
					GUILayout.BeginArea(new Rect(0, 0, 250, 400));
					GUILayout.FlexibleSpace();
					GUILayout.BeginVertical();
					if(GUILayout.Button("Secondary", skin.customStyles[38])){
						selectedTooltip = -1;
						preview.SpawnPreviewWeapon(GunManager.secondaryWeapons[loadoutPref[selectedLoadout].loadoutSecondary].prefab, 1);
						weaponSelectionTab = WeaponSelectionTab.SecondaryTab;
					}
					GUILayout.Space(2);
					if(GUILayout.Button("Equipment", skin.customStyles[38])){
						selectedTooltip = -1;
						if(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "Claymore" || GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "C4")preview.SpawnPreviewWeapon(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].prefab, 4);
						else if(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "Ammo Supply Box" || GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "Health Supply Box")preview.SpawnPreviewWeapon(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].prefab, 5);
						else preview.SpawnPreviewWeapon(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].prefab, 2);
						weaponSelectionTab = WeaponSelectionTab.EquipmentTab;
					}
					GUILayout.EndVertical();
					GUILayout.EndArea();
				}
				else if(weaponSelectionTab == WeaponSelectionTab.SecondaryTab){
					GUILayout.BeginArea(new Rect(0, 0, 250, 400));
					GUILayout.BeginVertical();
					GUILayout.Space(5);
					if(GUILayout.Button("Primary", skin.customStyles[38])){
						selectedTooltip = -1;
						if(GunManager.primaryWeapons[loadoutPref[selectedLoadout].loadoutPrimary].thisName!="Riot Shield")preview.SpawnPreviewWeapon(GunManager.primaryWeapons[loadoutPref[selectedLoadout].loadoutPrimary].prefab, 0);
						else preview.SpawnPreviewWeapon(GunManager.primaryWeapons[loadoutPref[selectedLoadout].loadoutPrimary].prefab, 3);
						weaponSelectionTab = WeaponSelectionTab.PrimaryTab;
					}
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("Equipment", skin.customStyles[38])){
						selectedTooltip = -1;
						if(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "Claymore" || GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "C4")preview.SpawnPreviewWeapon(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].prefab, 4);
						else if(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "Ammo Supply Box" || GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].thisName == "Health Supply Box")preview.SpawnPreviewWeapon(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].prefab, 5);
						else preview.SpawnPreviewWeapon(GunManager.equipment[loadoutPref[selectedLoadout].loadoutEquipment].prefab, 2);
						weaponSelectionTab = WeaponSelectionTab.EquipmentTab;
					}
					GUILayout.EndVertical();
					GUILayout.EndArea();
					
					GUI.Box(new Rect(0, 36, 250, 333), "Secondary", skin.customStyles[37]);
					GUILayout.BeginArea(new Rect(5, 36, 240, 394));
					GUILayout.Space(20);
					secondaryScroll = GUILayout.BeginScrollView(secondaryScroll, GUILayout.Height(308));
					for(int i=0;i<GunManager.secondaryWeapons.Length;i++){
						if(!GunManager.secondaryWeapons[i].owned && !IsZombieWeaponUnlocked(GunManager.secondaryWeapons[i].thisName)){
							continue;
						}
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						GUILayout.BeginVertical(skin.GetStyle("Box"));
						GUILayout.Label(GunManager.secondaryWeapons[i].thisName);
						// The same pattern as the primary list, for slot 1, with preview animation
						// 1.
						if(weapons[1] && GunManager.secondaryWeapons[i].thisName == weapons[1].name)
							GUILayout.Button(new GUIContent(GunManager.secondaryWeapons[i].icon, "" + i), skin.customStyles[23], GUILayout.Height(50), GUILayout.Width(205));
						else if(GUILayout.Button(new GUIContent(GunManager.secondaryWeapons[i].icon, "" + i), GUILayout.Height(50), GUILayout.Width(205))){
							if(!changedSelection)changedSelection = true;
							selectedTooltip = i;
							loadoutPref[selectedLoadout].loadoutSecondary = i;
							weapons[1] = GunManager.secondaryWeapons[i].prefab;
							positionInArray[1] = i;
							preview.SpawnPreviewWeapon(GunManager.secondaryWeapons[i].prefab, 1);
						}
						GUILayout.EndVertical();
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					}
					GUILayout.EndScrollView();
					GUILayout.EndArea();
				}
				else if(weaponSelectionTab == WeaponSelectionTab.EquipmentTab){
					GUILayout.BeginArea(new Rect(0, 0, 250, 400));
					GUILayout.BeginVertical();
					GUILayout.Space(5);
					if(GUILayout.Button("Primary", skin.customStyles[38])){
						selectedTooltip = -1;
						preview.SpawnPreviewWeapon(GunManager.primaryWeapons[loadoutPref[selectedLoadout].loadoutPrimary].prefab, 0);
						weaponSelectionTab = WeaponSelectionTab.PrimaryTab;
					}
					GUILayout.Space(2);
					if(GUILayout.Button("Secondary", skin.customStyles[38])){
						selectedTooltip = -1;
						preview.SpawnPreviewWeapon(GunManager.secondaryWeapons[loadoutPref[selectedLoadout].loadoutSecondary].prefab, 1);
						weaponSelectionTab = WeaponSelectionTab.SecondaryTab;
					}
					GUILayout.EndVertical();
					GUILayout.EndArea();
					
					GUI.Box(new Rect(0, 62, 250, 339), "Equipment", skin.customStyles[37]);
					GUILayout.BeginArea(new Rect(5, 82, 240, 315));
					equipmentScroll = GUILayout.BeginScrollView(equipmentScroll);
					for(int i=0;i<GunManager.equipment.Length;i++){
						if(!GunManager.equipment[i].owned && !IsZombieWeaponUnlocked(GunManager.equipment[i].thisName)){
							continue;
						}
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						GUILayout.BeginVertical(skin.GetStyle("Box"));
						GUILayout.Label(GunManager.equipment[i].thisName);
						// The same pattern for slot 2. The preview animation follows the equipment
						// name rule used by the tab buttons.
						if(weapons[2] && GunManager.equipment[i].thisName == weapons[2].name)
							GUILayout.Button(new GUIContent(GunManager.equipment[i].icon, "" + i), skin.customStyles[23], GUILayout.Height(50), GUILayout.Width(205));
						else if(GUILayout.Button(new GUIContent(GunManager.equipment[i].icon, "" + i), GUILayout.Height(50), GUILayout.Width(205))){
							if(!changedSelection)changedSelection = true;
							selectedTooltip = i;
							loadoutPref[selectedLoadout].loadoutEquipment = i;
							weapons[2] = GunManager.equipment[i].prefab;
							positionInArray[2] = i;
							if(GunManager.equipment[i].thisName == "Claymore" || GunManager.equipment[i].thisName == "C4")preview.SpawnPreviewWeapon(GunManager.equipment[i].prefab, 4);
							else if(GunManager.equipment[i].thisName == "Ammo Supply Box" || GunManager.equipment[i].thisName == "Health Supply Box")preview.SpawnPreviewWeapon(GunManager.equipment[i].prefab, 5);
							else preview.SpawnPreviewWeapon(GunManager.equipment[i].prefab, 2);
						}
						GUILayout.EndVertical();
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					}
					GUILayout.EndScrollView();
					GUILayout.EndArea();
				}
				
				// Draws the preview camera's render texture behind a titled box in the right-hand
				// column.
				Rect r = new Rect(255, 5, 300, 395);
				GUI.DrawTexture(r, previewRTT, ScaleMode.ScaleAndCrop, true, 0);
				GUI.Box(new Rect(255, 5, 300, 396), "Preview");
				
				GUILayout.BeginArea(new Rect(260, 5, 285, 390));
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Box(rotateIcon, skin.GetStyle("Label"), GUILayout.Width(32), GUILayout.Height(32));
				GUILayout.EndHorizontal();
				
				GUILayout.Space(215);
				// While no icon is hovered, the column lists the current loadout and, in Zombies
				// after the first spawn, the player's money.
				if(GUI.tooltip==string.Empty){
					GUILayout.Label("Current Loadout:");
					string label = null;
					for(var i=0;i<weapons.Length;i++){
						if(i==0) label = "Primary: ";
						else if(i==1) label = "Secondary: ";
						else if(i==2) label = "Equipment: ";
						if(weapons[i])
							GUILayout.Label(label + weapons[i].name);
					}
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if(gameRules._gameType == GameType.Zombies && !starting){
						var gc = GUI.color;
						GUI.color = Color.green;
						GUILayout.Label("$ " + ScoreTracker.localMoney, skin.customStyles[36]);
						GUI.color = gc;
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
				
				GUILayout.BeginArea(new Rect(5, 350, 275, 45));
				
				if(starting){
					// In Last Man Standing, once the round has started and its countdown has
					// reached 0, a player still on this screen is spawned with the current
					// selection without clicking. The buffered "Spawn" RPC also reaches players
					// who join later.
					if(gameRules.gameStarted && gameRules._gameType==GameType.LastManStanding && gameRules.roundStartCountdown<=0 && weaponSelect){ 
						ApplyUserLoadouts();
						preview.Disable();
						ShowCrosshair();
						weaponSelect = false;
						playerHud.drawHud = true;
						pickTeam = false;
						starting = false;
						playerWeapons.SetWeapons(weapons, positionInArray);
						playerControl.photonView.RPC("Spawn", PhotonTargets.AllBuffered);
						postProcessControl.Model(false);
						playerControl.myRigidbody.isKinematic = false;
						playerCamera.cameraLock = false;
						playerControl.canFire = true;
						Screen.showCursor = false;
						Screen.lockCursor = true;
					}
					// The Spawn button appears once the 3-second lockout ends. A click does
					// nothing while no primary is selected, because weapons[0] is checked after
					// the button.
					if(Time.time-lastDeathTimer<3)
						GUILayout.Button("Spawn (" + (3-(Time.time-lastDeathTimer)).ToString("f0") + ")", skin.customStyles[23], GUILayout.Height(40));
					else if(GUILayout.Button("Spawn", GUILayout.Height(40)) && weapons[0]!=null){
						// In Last Man Standing the spawn waits for the round: the menus close and
						// WaitForRoundStart sets the weapons and sends the RPC once the countdown
						// ends.
						if(gameRules._gameType==GameType.LastManStanding){
							Debug.Log("Spawned");
							ApplyUserLoadouts();
							preview.Disable();
							weaponSelect = false;
							playerHud.roundCountdown = true;
							playerHud.drawHud = true;
							pickTeam = false;
							starting = false;
							Screen.showCursor = false;
							Screen.lockCursor = true;
							postProcessControl.Model(false);
							StartCoroutine(WaitForRoundStart());
						}
						else{
						Debug.Log("Spawned2");
						ApplyUserLoadouts();
						preview.Disable();
						ShowCrosshair();
						weaponSelect = false;
						playerHud.drawHud = true;
						pickTeam = false;
						starting = false;
						playerWeapons.SetWeapons(weapons, positionInArray);
						playerControl.photonView.RPC("Spawn", PhotonTargets.AllBuffered);
						postProcessControl.Model(false);
						playerControl.myRigidbody.isKinematic = false;
						playerCamera.cameraLock = false;
						playerControl.canFire = true;
						Screen.showCursor = false;
						Screen.lockCursor = true;
						}
					}
				}
				else if(health.dead){
					if(Time.time-lastDeathTimer<3)
						GUILayout.Button("Spawn (" + (3-(Time.time-lastDeathTimer)).ToString("f0") + ")", skin.customStyles[23], GUILayout.Height(40));
					else if(GUILayout.Button("Spawn", GUILayout.Height(40)) && weapons[0]!=null){
						Debug.Log("Spawned3");
						ApplyUserLoadouts();
						preview.Disable();
						weaponSelect = false;
						playerHud.drawHud = true;
						ShowCrosshair();
						pickTeam = false;
						playerWeapons.UpdateWeapons(weapons, positionInArray);
						postProcessControl.Model(false);
						playerControl.myRigidbody.isKinematic = false;
						playerCamera.cameraLock = false;
						playerControl.canFire = true;
						Screen.showCursor = false;
						Screen.lockCursor = true;
					}	
				}
				else if(gameRules._gameType != GameType.Zombies){
					if(Time.time-lastDeathTimer<3)
						GUILayout.Button("Change Loadout (" + (3-(Time.time-lastDeathTimer)).ToString("f0") + ")", skin.customStyles[23], GUILayout.Height(40));
					else if(GUILayout.Button("Change Loadout", GUILayout.Height(40))){
						Debug.Log("Spawned4");
						ApplyUserLoadouts();
						preview.Disable();
						playerHud.drawHud = true;
						ShowCrosshair();
						weaponSelect = false;
						pickTeam = false;
						needToChangeLoadout = true;
						ChatUpdatedWeapons();
						postProcessControl.Model(false);
						playerControl.myRigidbody.isKinematic = false;
						playerCamera.cameraLock = false;
						playerControl.canFire = true;
						Screen.showCursor = false;
						Screen.lockCursor = true;
					}		
				}
				else{
					string label = null;
					// In Zombies a living player buys. The button is greyed during the lockout,
					// when the cost is 0 or less, or when money would go negative. Example: money
					// 50 and cost 60 gives -10, so it is greyed.
					if(changedSelection)label = "Purchase New Weapons and Ammo";
					else label = "Purchase Ammo";
					if(Time.time-lastDeathTimer<3 || CostToRestock()<=0 || ScoreTracker.localMoney - CostToRestock()<0)
						GUILayout.Button(label + " ($" + CostToRestock() + ")", skin.customStyles[23], GUILayout.Height(40));
					else if(GUILayout.Button(label + " ($" + CostToRestock() + ")", GUILayout.Height(40))){
						Debug.Log("Spawned5");
						// CostToRestock is recomputed on each call, so the amount charged matches
						// the label only if nothing changed between the two calls in this event.
						ScoreTracker.localMoney -= CostToRestock();
						ApplyUserLoadouts();
						preview.Disable();
						weaponSelect = false;
						playerHud.drawHud = true;
						ShowCrosshair();
						pickTeam = false;
						playerWeapons.ClearWeapons();
						playerWeapons.UpdateWeapons(weapons, positionInArray);
						postProcessControl.Model(false);
						playerControl.myRigidbody.isKinematic = false;
						playerCamera.cameraLock = false;
						playerControl.canFire = true;
						Screen.showCursor = false;
						Screen.lockCursor = true;
					}	
				}
				// Clears only the in-memory prefabs, not loadoutPref. With weapons[0] null, Spawn
				// stays inert until a primary is picked again.
				if(GUILayout.Button("Clear Weapons", GUILayout.Height(40))){
					for(var i = 0; i < weapons.Length; i++) weapons[i] = null;
				}
				
			    // These three calls close, in order, the bottom button area, the preview column
			    // area and the main 560 by 405 area.
			    GUILayout.EndArea();
					
				GUILayout.EndArea();
				GUILayout.EndArea();
				
				// The top bar: Disconnect and Options, with the Last Man Standing pre-round
				// countdown between them.
				GUILayout.BeginArea(new Rect((Screen.width - 550) / 2,(Screen.height - 469.34f) / 2, 555, 475));
				GUILayout.BeginHorizontal();
				GUILayout.Space(25);
				if(GUILayout.Button("Disconnect", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
					PhotonNetwork.Disconnect();
					GUI.UnfocusWindow();
				}
				GUILayout.FlexibleSpace();
				if(!gameRules.gameStarted && gameRules._gameType == GameType.LastManStanding){
					GUI.Label(new Rect(273.5f, 7f, 150, 25), gameRules.roundStartCountdown.ToString(), skin.customStyles[17]);
					// The countdown is drawn in customStyles[17] and then again on top in [16]
					// above 10 seconds or [22] at 10 or less. The cast truncates, so 10.9 counts
					// as 10 and uses [22].
					if((int)gameRules.roundStartCountdown > 10)
						GUI.Label(new Rect(273.5f, 7f, 150, 25), gameRules.roundStartCountdown.ToString(), skin.customStyles[16]);
					else
						GUI.Label(new Rect(273.5f, 7f, 150, 25), gameRules.roundStartCountdown.ToString(), skin.customStyles[22]);
				}							
				if(GUILayout.Button("Options", GUILayout.MinHeight(35), GUILayout.MaxWidth(150))){
					options = true;
					pickTeam = false;
					weaponSelect = false;
					playerCamera.spectate = false;
					GUI.UnfocusWindow();
				}
				GUILayout.Space(25);
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				// In Zombies after the first spawn, Close leaves the shop without buying or
				// changing weapons.
				if(gameRules._gameType == GameType.Zombies && !starting){
					if(GUILayout.Button("Close", GUILayout.MinWidth(300), GUILayout.MinHeight(35))){
						Debug.Log("Closed Zombie In Game Weapon Selection!");
						preview.Disable();
						weaponSelect = false;
						playerHud.drawHud = true;
						ShowCrosshair();
						pickTeam = false;
						postProcessControl.Model(false);
						playerControl.myRigidbody.isKinematic = false;
						playerCamera.cameraLock = false;
						playerControl.canFire = true;
						Screen.showCursor = false;
						Screen.lockCursor = true;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				// GUI.tooltip is set only by the icon buttons, whose tooltips are array indices,
				// so it parses to an int. The current tab's value gives the slot.
				if(GUI.tooltip!=string.Empty)TooltipWindow((int)weaponSelectionTab,int.Parse(GUI.tooltip));
				
				// While the fire button is held over the preview rect, horizontal mouse movement
				// spins the preview model.
				if(Input.GetButton("Fire1")){
					if(new Rect((Screen.width - 550) / 2 + 255, (Screen.height - 273.34f) / 2 + 5, 300, 396).Contains(Input.mousePosition)){
						preview.SpinMe(Input.GetAxis("Mouse X"));
					}
				}
			}
			else if(!playerCamera.spectate && !starting){
				// The crosshair is hidden while scoped with a scoped weapon, while dead, or
				// whenever drawCrosshair is false.
				if((playerWeapons.scoped && playerWeapons.scopedWeapon) || drawCrosshair==false)
					crosshairTexture.enabled = false;
				else if(health.dead || drawCrosshair==false)
					crosshairTexture.enabled = false;
				else{
					crosshairTexture.enabled = true;
					
					// Bloom changes at most once every updateFrequency (0.5) seconds.
					if(Time.time-lastCrosshairChange<=updateFrequency){
						
					}
					else{
				
						if(!playerControl) return;
						
						// With any of playerControl.m1, h or v set while firing, the crosshair
						// widens one stage. With none set, it narrows one stage. Example: 4 stages
						// and steady firing goes from index 0 to 3 in 1.5 seconds.
						if(playerControl.m1 || playerControl.h!=0 || playerControl.v!=0){
							if(playerWeapons.firing){
								if(xhs<crosshair.Length){ 
										CrosshairUp();
								}
							}
						}
						else if(xhs>0){
								CrosshairDown();
						}
						lastCrosshairChange = Time.time;
					}
					if(crosshair.Length > 0) crosshairTexture.texture = crosshair[xhs];
				}
			}
		
			// The "Press [O]" hint and the pickup helper box are drawn only with every menu
			// closed. A spectator with no Health gets the same hint unconditionally.
			if(playerControl || playerCamera.spectate){
			if(!weaponSelect && !pickTeam && !options){
				if(health){
					if(!health.dead){
					GUI.Label(new Rect(Screen.width - 155, 15, 150, 25), "Press [O] for options");
					}
					if(helperText!=string.Empty){
					GUILayout.BeginArea(new Rect(pickUpPosition.x - 125,Screen.height-pickUpPosition.y - 37.5f, 250, 75), skin.GetStyle("Box"));
					GUILayout.FlexibleSpace();
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					GUILayout.Label(helperText, skin.customStyles[21]);
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.FlexibleSpace();
					GUILayout.EndArea();
					}
				}
				else{
					GUI.Label(new Rect(Screen.width - 155, 15, 150, 25), "Press [O] for options");
					if(helperText!=string.Empty){
					GUILayout.BeginArea(new Rect(pickUpPosition.x - 125,Screen.height-pickUpPosition.y - 37.5f, 250, 75), skin.GetStyle("Box"));
					GUILayout.FlexibleSpace();
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					GUILayout.Label(helperText, skin.customStyles[21]);
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.FlexibleSpace();
					GUILayout.EndArea();
					}
				}
			}
			}
			
			if(warningBanner){
				//Draw red banner with a dismiss button
				Color color = GUI.color;
				GUI.color = Color.red;
				GUI.DrawTexture(new Rect(0, 0, Screen.width, 75), whiteBar);
				GUI.color = color;
				GUI.Label(new Rect(0, 15, Screen.width, 60), errorBannerText, skin.customStyles[45]);
				if(GUI.Button(new Rect(Screen.width / 2 - 100, 48, 200, 25), "Dismiss")){
					warningBanner = false;
				}
			}
			
			// Everything below uses playerControl, so it is skipped until the player has one.
			if(!playerControl)
				return;
			
			
			playerCamera.canMove = true;
			// The scoreboard replaces the chat and info window while it is showing. Outside menus
			// the team windows sit 265 px above and 10 px below the screen middle.
			if(playerControl.sb && !options && !weaponSelect){
				FindGameTypeScoreboard(gameTypeScoreboard);
				if(gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding || gameRules._gameType == GameType.LastManStanding || gameRules._gameType == GameType.Zombies){
					dmWindowRect = new Rect(Screen.width / 2 - dmWindowRect.width / 2, Screen.height / 2 - dmWindowRect.height / 2 - 65, dmWindowRect.width, dmWindowRect.height);
				}
				else if(gameRules._gameType == GameType.TeamDeathmatch || gameRules._gameType == GameType.CaptureTheFlag || gameRules._gameType == GameType.SearchAndDestroy){
					mWindowRect = new Rect(Screen.width / 2 - mWindowRect.width / 2, Screen.height / 2 - 265, mWindowRect.width, mWindowRect.height);
					iWindowRect = new Rect(Screen.width / 2 - iWindowRect.width / 2, Screen.height / 2 + 10, mWindowRect.width, mWindowRect.height);
				}
			}
			else{
				if(!pickTeam){
					// Pins the chat window to the bottom left with a 10 px margin. Example: height
					// 130 on a 1080 px screen gives y = 940.
					serverInfoWindowRect = new Rect(5, Screen.height - (serverInfoWindowRect.height + 10), serverInfoWindowRect.width, serverInfoWindowRect.height);
					if(!weaponSelect)
										serverInfoWindowRect = GUILayout.Window(0, BindWindow(serverInfoWindowRect), ServerInfoWindow, "", skin.customStyles[0]);
					
					if(Screen.showCursor) GUI.Button(new Rect(0,0,Screen.width,Screen.height),"",skin.customStyles[2]);
					// Names the next control, which is the placeholder field when not typing.
					// Focusing "Unfocus" later moves keyboard focus off the chat bar.
					GUI.SetNextControlName("Unfocus");
					
					string chatBefore = chatInput;
					GUILayout.BeginArea(new Rect(serverInfoWindowRect.x, Screen.height - 30, 315, 95));
					GUILayout.BeginHorizontal();
					if(typing){
										GUI.SetNextControlName("ChatBar");
										// Line breaks are stripped from what is shown, so the
										// field stays a single line. Team mode tints it with
										// teamChatColor and then restores the previous colour.
										if(talkMode == 0)
											chatInput = GUILayout.TextField("" + chatInput.Replace("\n","").Replace("\r", ""), GUILayout.MaxWidth(265));
										else if(talkMode == 1){
											Color gc = GUI.color;
											GUI.color = teamChatColor;
											chatInput = GUILayout.TextField("" + chatInput.Replace("\n","").Replace("\r", ""), GUILayout.MaxWidth(265));
											GUI.color = gc;
										}
										
										if(GUILayout.Button("Send", GUILayout.Width(50))){
											if(chatInput!=""){
												SendChat(PhotonTargets.All);
											}
										}
										// Keeps keyboard focus on the chat bar while typing, so
										// keys go into the message.
										if(!health.dead || !waitingForWeaponSelect)	GUI.FocusControl("ChatBar");
					}
					else if(!health.dead && !weaponSelect || health.dead && (weaponSelect || waitingForWeaponSelect || health.idleForDeath)){
										GUI.FocusControl("Unfocus");
										chatInput = GUILayout.TextField("Press [Enter] to chat.", GUILayout.MaxWidth(265));
					}
					
					GUILayout.EndHorizontal();
					
					
					Event e = Event.current;
					// Keys act on KeyUp. Slash opens chat. Enter opens chat or sends the message.
					// T opens chat to all and Y opens team chat. Sending an empty or blank line is
					// dropped in ReadChatInput.
					if(e.keyCode == KeyCode.Slash && e.type == EventType.KeyUp && !typing){
						chatInput = "";
						typing = true;
					}
					if(e.keyCode == KeyCode.Return && e.type == EventType.KeyUp){
					if(!typing){
						chatInput = "";
						typing = true;
					}
					else if(typing){
						SendChat(PhotonTargets.All);
						typing = false;
					}}
					if(e.keyCode == KeyCode.T && e.type == EventType.KeyUp && !typing)
					{
						chatInput = "";
						typing = true;
						talkMode = 0;
					}
					if(e.keyCode == KeyCode.Y && e.type == EventType.KeyUp && !typing)
					{
						chatInput = "";
						typing = true;
						talkMode = 1;
					}
					GUILayout.EndArea();
					
					// Strips line breaks again if the field changed chatInput during this event.
					if(chatBefore != chatInput){
						chatInput = chatInput.Replace("\n","").Replace("\r", "");
					}
				}
			}
			
			if(health.dead && !health.canRespawn && !playerCamera.spectate){
				GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 100, 300, 200), "You are dead. Left or right click to spectate other players, or press spacebar to free fly.");
			}
		}
	}
	
	/// <summary>
	/// Sums a refill charge and a swap charge for each slot, each truncated to int separately. A
	/// primary refill costs price / (MaxAmmo × 3) per missing round: price 600, MaxAmmo 100 and 40
	/// left gives 600 / 300 × 60 = 120. Secondaries divide by 5 instead of 3. Prices come from the
	/// equipped weapon's index.
	/// </summary>
	public int CostToRestock (){
		int cost = 0;
		if(!playerWeapons.weapons[0].fullAmmo) cost += (int)(GunManager.primaryWeapons[playerWeapons.weapons[0].positionInArray].price / (playerWeapons.weapons[0].MaxAmmo() * 3f) * (playerWeapons.weapons[0].MaxAmmo() - playerWeapons.weapons[0].CurrentTotalAmmo()));
		// The swap fee applies when the selected prefab's name differs from the equipped weapon's
		// name. It is a fraction of the equipped weapon's price: one sixth for the primary (600
		// gives 100), one quarter for the secondary and one half for equipment.
		if(GunManager.primaryWeapons[playerWeapons.weapons[0].positionInArray].thisName != weapons[0].name) cost += (int)(GunManager.primaryWeapons[playerWeapons.weapons[0].positionInArray].price / 6f);
		if(!playerWeapons.weapons[1].fullAmmo) cost += (int)(GunManager.secondaryWeapons[playerWeapons.weapons[1].positionInArray].price / (playerWeapons.weapons[1].MaxAmmo() * 5f) * (playerWeapons.weapons[1].MaxAmmo() - playerWeapons.weapons[1].CurrentTotalAmmo()));
		if(GunManager.secondaryWeapons[playerWeapons.weapons[1].positionInArray].thisName != weapons[1].name) cost += (int)(GunManager.secondaryWeapons[playerWeapons.weapons[1].positionInArray].price / 4f);
		// Equipment also uses a divisor of 5. Example: price 100, MaxAmmo 2, 1 left gives
		// 100 / 10 * 1 = 10.
		if(!playerWeapons.weapons[2].fullAmmo) cost += (int)(GunManager.equipment[playerWeapons.weapons[2].positionInArray].price / (playerWeapons.weapons[2].MaxAmmo() * 5f) * (playerWeapons.weapons[2].MaxAmmo() - playerWeapons.weapons[2].CurrentTotalAmmo()));
		if(GunManager.equipment[playerWeapons.weapons[2].positionInArray].thisName != weapons[2].name) cost += (int)(GunManager.equipment[playerWeapons.weapons[2].positionInArray].price / 2f);
		return cost;
	}
	
	
	public bool IsZombieWeaponUnlocked(string weaponName){
		// Returns false when the table was never created, that is outside Zombies.
		return zombieUnlockedWeapons!=null?zombieUnlockedWeapons.ContainsKey(weaponName):false;
	}
	
	//counting down timer
	public IEnumerator WaitForRoundStart(){
		// Repeats until the rules' countdown reaches 0. Each pass counts players whose team isn't
		// -1, yielding one frame per player, and then waits a second. With 2 or more counted it
		// clears the "need more players" HUD notice. After the loop it spawns the player with the
		// saved selection.
		int readyPlayers = 0;
		playerHud.needMorePlayers = true;
		
		while(gameRules.roundStartCountdown>0){
			readyPlayers = 0;
			foreach(PlayerNode p in gameSetup.playerList){
				if(p.team!=-1){
					readyPlayers++;//up the ready count of players
				}
				yield return null;
			}
			if(readyPlayers>=2) playerHud.needMorePlayers = false;//then the game is about to start because you have some people ready. you can remove the need for players.
			
			yield return new WaitForSeconds(1);//wait a second
			
		}
		playerHud.needMorePlayers = false;
		playerHud.roundCountdown = false;//stop drawing round countdown
		ShowCrosshair();
		playerWeapons.SetWeapons(weapons, positionInArray);
		playerControl.photonView.RPC("Spawn", PhotonTargets.AllBuffered);
		playerControl.myRigidbody.isKinematic = false;
		playerCamera.cameraLock = false;
		playerControl.canFire = true;
		
	}
	
	public void TooltipWindow(int wSlot,int wIndex){
		// Reloads the gun and name only when the hovered slot or index changes, and restarts the
		// four bars from 0 so they grow again.
		if(wSlot!=lastTooltipSlot || wIndex!=lastTooltipIndex){
			damageSize = 0;
			fireDelaySize = 0;
			clipBarSize = 0;
			accuracySize = 0;
			lastTooltipSlot = wSlot;
			lastTooltipIndex = wIndex;
			if(wSlot==0){
				lastTooltipGun = (PlayerGun)GunManager.primaryWeapons[wIndex].prefab.GetComponent(typeof(PlayerGun));
				lastTooltipName = GunManager.primaryWeapons[wIndex].thisName;
			}
			else if(wSlot==1){
				lastTooltipGun = (PlayerGun)GunManager.secondaryWeapons[wIndex].prefab.GetComponent(typeof(PlayerGun));
				lastTooltipName = GunManager.secondaryWeapons[wIndex].thisName;
			}
			else if(wSlot==2){
				lastTooltipGun = (PlayerGun)GunManager.equipment[wIndex].prefab.GetComponent(typeof(PlayerGun));
				lastTooltipName = GunManager.equipment[wIndex].thisName;
			}
		}
		Vector3 mousePosition = Input.mousePosition;
		// Draws a 300 by 125 panel under the preview. Bars are spaced 25 px apart, starting at 15
		// px, plus 42.5 px when there is a description. Example: with a description, the damage
		// row sits at 57.5 and the next row at 82.5.
		GUI.BeginGroup(new Rect((Screen.width - 550) / 2 + 255, (Screen.height + 40) / 2 + 5, 300, 125));
		GUI.Box(new Rect(0, 0, 300, 125), "", skin.customStyles[34]);
		int barNumber = 0;
		float addPosition = 0;
		if(lastTooltipGun.description!=""){
			GUI.Label(new Rect(37.5f, 5, 258.5f, 25), lastTooltipGun.description, skin.customStyles[36]);
			addPosition = 42.5f;
		}
		
		float startPosition;
		
		if(lastTooltipGun.damage > 0){
			startPosition = 15 + addPosition + barNumber * 25;
			GUI.Label(new Rect(0,startPosition, 105, 25), "Damage: " + lastTooltipGun.damage.ToString("f2"), skin.customStyles[35]);
			// Scaled so that a damage of 49 fills 155 px. A larger value aims past 155, but
			// SmoothBarSize caps the animation at 185, so the bar settles near 185.
			damageSize = SmoothBarSize(damageSize, ((lastTooltipGun.damage / 49) * 155));
			GUI.DrawTexture(new Rect(110, (startPosition + 5), damageSize, 5), whiteBar, ScaleMode.ScaleAndCrop, false, 0);
			barNumber++;
		}
		if(lastTooltipGun.fireDelay > 0){
			startPosition = 15 + addPosition + barNumber * 25;
			// Shown as 1.1 minus the delay: a delay of 0.1 shows 1.000 and a 155 px bar. A delay
			// above 1.1 gives a negative target, which SmoothBarSize returns unchanged and
			// Mathf.Abs draws as a positive width.
			GUI.Label(new Rect(0, startPosition, 105, 25), "Fire Speed: " + (1.1f - lastTooltipGun.fireDelay).ToString("f3"), skin.customStyles[35]);
			fireDelaySize = SmoothBarSize(fireDelaySize, (1.1f - lastTooltipGun.fireDelay) * 155);
			GUI.DrawTexture(new Rect(110, (startPosition + 5), Mathf.Abs(fireDelaySize), 5), whiteBar, ScaleMode.ScaleAndCrop, false, 0);
			barNumber++;
		}
		if(lastTooltipGun.clipSize > 0){
			startPosition = 15 + addPosition + barNumber * 25;
			GUI.Label(new Rect(0, startPosition, 105, 25), "Clip Size: " + lastTooltipGun.clipSize, skin.customStyles[35]);
			// The current width is passed with 2 added, a head start on each call. The cast keeps
			// the division fractional: a clip of 30 gives 30 / 51 × 155 ≈ 91.2 px.
			clipBarSize = SmoothBarSize(clipBarSize + 2, (((float)lastTooltipGun.clipSize / 51) * 155));
			GUI.DrawTexture(new Rect(110, (startPosition + 5), clipBarSize, 5), whiteBar, ScaleMode.ScaleAndCrop, false, 0);
			barNumber++;
		}
		if(lastTooltipGun.accuracy > 0){
			startPosition = 15 + addPosition + barNumber * 25;
			// Uses the ratio of accuracy to scopeControl. Example: 0.5 and 2 give a ratio of 0.25,
			// a label of 3.35 and a bar of 116.25 px.
			GUI.Label(new Rect(0, startPosition, 105, 25), "Accuracy: " + (3.6f - lastTooltipGun.accuracy / lastTooltipGun.scopeControl).ToString("f2"), skin.customStyles[35]);
			accuracySize = SmoothBarSize(accuracySize, (1 - (lastTooltipGun.accuracy / lastTooltipGun.scopeControl)) * 155);
			GUI.DrawTexture(new Rect(110, (startPosition + 5), Mathf.Abs(accuracySize), 5), whiteBar, ScaleMode.ScaleAndCrop, false, 0);
			barNumber++;
		}
		GUI.EndGroup();
	}
	
	public float SmoothBarSize(float currentValue, float toValue){
		// While the bar is more than 0.1 px short of its target, it moves toward the target
		// clamped to 0 to 185, a fraction of deltaTime × 7 of the gap. Example: from 0 toward 155
		// at 0.02 s per frame it moves 0.14 × 155 ≈ 21.7. Otherwise it snaps to the target
		// unclamped.
		if(currentValue + 0.1f <= toValue){
			return Mathf.Lerp(currentValue, Mathf.Clamp(toValue, 0, 185), Time.deltaTime * 7);
		}
		else
			return toValue;
	}
	
	//Misc
	[RPC] public void PlayerJoin (string thisName){
		// RPC handlers that add notices under the name "[Server]". The false flag draws them in
		// the server style rather than the alert style.
		AddMessage("[Server]", thisName + " has joined the game.", false, 0);
	}

	[RPC] public void PlayerLeave (string thisName){
		AddMessage("[Server]", thisName + " has left the game.", false, 0);
	}
	
	[RPC] public void ChatKill(string killedBy, string killed){
		// A kill with an empty killer name adds no message.
		if(killedBy == "")
			return;
		
		AddMessage("[Server]", killedBy + " has killed " + killed + ".", false, 0);
	}

	[RPC] public void ChatSuicide(string killed){
		AddMessage("[Server]", killed + " has committed suicide.", false, 0);
	}
	
	[RPC] public void ChatBombDestroyed (string thisName, int team){
		string teamName = null;
		// Team 1 reads as the Marines' and team 2 as the Insurgents'. Any other value leaves the
		// name null, which concatenates as empty. These objective notices pass true, so they use
		// the alert style.
		if(team == 1)
			teamName = "Marine's";
		else if(team == 2)
			teamName = "Insurgent's";
		AddMessage("[Server]", thisName + " has destroyed the " + teamName + " Communication Center!", true, 0);
	}
	
	[RPC] public void ChatBombArmed (string thisName, int team){
		string teamName = null;
		if(team == 1)
			teamName = "Marine's";
		else if(team == 2)
			teamName = "Insurgent's";
		AddMessage("[Server]", thisName + " has armed the " + teamName + " Communication Center!", true, 0);
	}
	
	[RPC] public void ChatBombDisarmed (string thisName, int team){
		string teamName = null;
		if(team == 1)
			teamName = "Marine's";
		else if(team == 2)
			teamName = "Insurgent's";
		AddMessage("[Server]", thisName + " has disarmed the " + teamName + " Communication Center!", true, 0);
	}
	
	[RPC] public void ChatFlagPickedUp (string thisName, int team){	
		string teamName = null;
		if(team == 1)
			teamName = "Marine's";
		else if(team == 2)
			teamName = "Insurgent's";
		AddMessage("[Server]", thisName + " has stolen the " + teamName + " Flag!", true, 0);
	}
	
	[RPC] public void ChatFlagDropped (string thisName, int team){
		string teamName = null;
		if(team == 1)
			teamName = "Marine's";
		else if(team == 2)
			teamName = "Insurgent's";
		AddMessage("[Server]", thisName + " has dropped the " + teamName + " Flag!", true, 0);
	}
	
	[RPC] public void ChatFlagReturned (string thisName, int team){
		string teamName = null;
		if(team == 1)
			teamName = "Marine's";
		else if(team == 2)
			teamName = "Insurgent's";
		AddMessage("[Server]", thisName + " has returned the " + teamName + " Flag!", true, 0);
	}
	
	
	[RPC] public void ChatFlagCap (string thisName, int team){
		string teamName = null;
		// The capture names the flag of the team opposite the one passed in: team 2 reads as the
		// Marines' flag and team 1 as the Insurgents'.
		if(team == 2)
			teamName = "Marine's";
		else if(team == 1)
			teamName = "Insurgent's";
		AddMessage("[Server]", thisName + " has captured the " + teamName + " Flag!", true, 0);
	}
	
	[RPC] public void ChatAutoBalanceSoon (int howLong){
		AddMessage("[Server]", "Auto Balance check in " + howLong + " seconds.", false, 0);
	}
	
	[RPC] public void ChatTeamsAreImbalanced(){
		AddMessage("[Server]", "Teams aren't even, Auto Balancing now...", false, 0);
	}
	
	public void ChatYouHaveBeenAutoBalanced(){
		AddMessage("[Server]", "You have been Auto Balanced.", false, 0);
	}
	
	public void ChatUpdatedWeapons(){
		AddMessage("[Server]", "Your weapons will change at respawn.", false, 0);
	}
	
	public void AddMessage(string name, string text, bool isAlert, int messageType){
		// Splits long text into 75-character pieces, each posted as its own message under the same
		// name. Example: 160 characters become 75, 75 and 10. Empty text posts nothing.
		string[] cutText  = Split(text, 75);
		for(int i = 0; i < cutText.Length; i++)
			PostMessage(name, cutText[i], isAlert, messageType);
	}
	
	public void PostMessage(string name, string text, bool isAlert, int msgType){
		// msgType is stored as the recipient: 0 means all players and any other value a team
		// number, which ServerInfoWindow compares with GameSetup.team. Only the five newest
		// messages are kept.
		ChatMessage message = new ChatMessage();
		message.to = msgType;
		message.isAlert = isAlert;
		message.sentFrom = name;
		message.body = text;
		messages.Add(message);
		if(messages.Count > 5)
			messages.RemoveAt(0);
	}
	
	//sending chat messages
	public void SendChat(PhotonTargets target){
		// Sends the current chatInput. The target is used for normal and team messages; commands
		// choose their own recipients.
		ReadChatInput(target);
	}
	
	public void ReadChatInput(PhotonTargets target){
		// Ends typing and moves focus off the chat bar before anything else, so the bar closes
		// even when nothing is sent.
		GUI.FocusControl("Unfocus");
		typing = false;
		newMessage = "";
		// A line made only of spaces is discarded.
		if(chatInput.Replace(" ", "") == ""){
			chatInput = "";
			return;
		}
		// Splits on the single space character. The first word, lower-cased, is tried as a
		// whisper, then a reply, then a server command, and only if all three decline is the line
		// sent as chat to everyone or to the team.
		input = chatInput.Split(" "[0]);
		
		if(!CheckForWhisper(input[0].ToLower())
		&& !CheckForReply(input[0].ToLower())
		&& !CheckForServerCommand(input[0].ToLower())){
			if(talkMode == 0)
				photonView.RPC("SendChatMessage", target, chatInput, 0);
			else if(talkMode == 1)
				photonView.RPC("SendChatMessage", target, chatInput, GameSetup.team);
		}
		chatInput = "";
	}
	
	
	//Chat Commands
	public bool CheckForWhisper(string str){
		// Needs at least three words: the command, the player and some text. Example: "/w bob hi
		// there" looks up "Bob", echoes "hi there " locally as "To [Bob]" and sends it privately.
		// An unknown name gets a local notice instead.
		if(input.Length < 3)
			return false;
		if(str == "/w" || str == "/whisper"){
			for(int i = 2; i < input.Length; i++)
				newMessage += input[i] + " ";
			PhotonPlayer playerToSendTo = FindRPCTarget(input[1]);
			if(playerToSendTo != null){
				SendLocalChatMessage(newMessage, "" + playerToSendTo, true);
				photonView.RPC("SendPrivateMessage", playerToSendTo, newMessage);
			}
			else
				SendLocalChatMessage("Can't find connected player by the name of " + input[1] + ".", input[1], false);
			return true;
		}
		return false;
	}
	
	
	public bool CheckForReply(string str){
		// Everything after the command becomes the reply body, sent to whoever last whispered to
		// this player. Before any whisper has arrived there is no target, and only a local notice
		// is shown.
		if(chatInput.Length < 2)
			return false;
		if(str == "/r" || str == "/reply"){
			for(int i = 1; i < input.Length; i++)
				newMessage += input[i] + " ";
			if(replyTarget != null){
				SendLocalReplyMessage(newMessage);
				photonView.RPC("SendPrivateMessage", replyTarget, newMessage);
			}
			else
				SendLocalChatMessage("Can't find connected player by the name of " + replyName + ".", replyName, false);
			return true;
		}
		return false;
	}
	
	public bool CheckForServerCommand(string str){
		// /kill and /suicide apply 100 damage to the local player. /team and /all switch talkMode,
		// which stays switched for later messages, and send the rest of the line. With nothing
		// left after the command they return false.
		if(chatInput.Length < 2)
			return false;
		if(str == "/kill" || str == "/suicide"){
			health.ApplyDamage(100, playerControl.myTransform, playerControl.playerName, 5, false);
			return true;
		}
		else if(str == "/team"){
			talkMode = 1;
			chatInput = chatInput.Replace(str, "");
			chatInput = chatInput.Trim();
			if(chatInput == "")
				return false;
			photonView.RPC("SendChatMessage", PhotonTargets.All, chatInput, GameSetup.team);
			return true;
		}
		else if(str == "/all"){	
			talkMode = 0;
			chatInput = chatInput.Replace(str, "");
			chatInput = chatInput.Trim();
			if(chatInput == "")
				return false;
			photonView.RPC("SendChatMessage", PhotonTargets.All, chatInput, 0);
			return true;
		}
		return false;	
	}
	
	public void SendLocalChatMessage(string text, string tarName, bool isWhisper){
		// Echoes locally without a network call. Whispers show as "To [name]", and notices as
		// "[name]".
		if(isWhisper)
			AddMessage("To " + "[" + tarName + "]", text, false, 0);
		else
			AddMessage("[" + tarName + "]", text, false, 0);
	}
	
	public void SendLocalReplyMessage(string text){
		AddMessage("To " + "[" + replyName + "]", text, false, 0);
	}
	
	[RPC] public void SendChatMessage(string text, int msgType, PhotonMessageInfo info){
		// The sender is shown in brackets. msgType travels with the message and becomes the
		// recipient value that ServerInfoWindow filters on.
		AddMessage("[" + info.sender + "]", text, false, msgType);
	}
	
	[RPC] public void SendPrivateMessage(string text, PhotonMessageInfo info){
		//set reply target
		replyTarget = info.sender;
		replyName = "" + replyTarget;
		AddMessage("From " + "[" + info.sender + "]", text, false, 0);
	}
	
	public PhotonPlayer FindRPCTarget(string name){
		// Compares each player's name exactly against the typed name with only its first letter
		// upper-cased. For example "bob" finds "Bob", but "bOB" does not.
		foreach(PlayerNode p in gameSetup.playerList){
			if("" + p.name == CapitaliseFirstLetter(name)){
				return p.player;
			}
		}
		return null;
	}
	
	public string CapitaliseFirstLetter(string str){
		// Upper-cases only the first character and leaves the rest as typed. The string needs at
		// least one character for Substring(0, 1).
		string firstLetter = str.Substring(0, 1).ToUpper();
		
		return firstLetter + str.Substring(1);
	}
	
	//Rect binder
	public Rect BindWindow(Rect wRect){
		// Clamps x into 0 to Screen.width - width and y into 0 to Screen.height - height. Example:
		// width 300 at x 1000 on a 1280 px screen moves to x 980. The negated comparisons also
		// send a NaN position to 0.
		if(wRect.x > Screen.width - wRect.width)
			wRect.x = Screen.width - wRect.width;
		else if(!(wRect.x >= 0))
			wRect.x = 0;
		if(!(wRect.y >= 0))
			wRect.y = 0;
		else if(wRect.y > Screen.height - wRect.height)
			wRect.y = Screen.height - wRect.height;
		return wRect;
	}
	
	
	public void DeathmatchScoreboard(int windowID){
		// Used for Deathmatch, Last Man Standing and Zombies. Outside Zombies only team 0 players
		// are listed. K/D is kills divided by deaths: 7 and 2 gives "3.50". 0/0 gives NaN, which
		// is shown as "0".
		PlayerNode[] players = gameSetup.playerList;
		GUILayout.BeginHorizontal();
		GUILayout.Label("Name", GUILayout.Width(200));
		GUILayout.Space(10);
		GUILayout.Label("Kills", GUILayout.Width(135));
		GUILayout.Space(10);
		GUILayout.Label("Deaths", GUILayout.Width(135));
		GUILayout.Space(10);
		GUILayout.Label("K/D Ratio", GUILayout.Width(70));
		GUILayout.EndHorizontal();
		dmScroll = GUILayout.BeginScrollView(dmScroll, GUILayout.Height(300));
		for(int i = 0; i < players.Length; i++){
			if(gameRules._gameType != GameType.Zombies && (players[i].team != 0 || players[i].team == -1)){
				continue;
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label("" + players[i].name, GUILayout.Width(205));
			GUILayout.Label("" + players[i].kills, GUILayout.Width(145));
			GUILayout.Label("" + players[i].deaths, GUILayout.Width(145));
			string KD = (float.Parse(players[i].kills.ToString()) / float.Parse(players[i].deaths.ToString())).ToString("N2");
			if(KD == "NaN")
				KD = "0";
			GUILayout.Label(KD, GUILayout.Width(70));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}
	
	public void TeamDeathmatchScoreboard(){
		mWindowRect = GUILayout.Window(2, mWindowRect, MarineScoreBoard, "Marines", GUILayout.MaxHeight(200));
		iWindowRect = GUILayout.Window(3, iWindowRect, InsurgentScoreBoard, "Insurgents", GUILayout.MaxHeight(200));
	}
	
	public void MarineScoreBoard(int windowID){
		PlayerNode[] players = gameSetup.playerList;
		GUILayout.BeginHorizontal();
		GUILayout.Label("Name", GUILayout.Width(200));
		// The ctf and sd flags only become true after the matching scoreboard has been chosen once
		// in FindGameTypeScoreboard, and they are never cleared.
		if(ctf)GUILayout.Label("Captures", GUILayout.Width(135));
		else if (sd)GUILayout.Label("Com Damage", GUILayout.Width(135));
		GUILayout.Label("Kills", GUILayout.Width(135));
		GUILayout.Label("Deaths", GUILayout.Width(135));
		GUILayout.Label("K/D Ratio", GUILayout.Width(70));
		GUILayout.EndHorizontal();
		mScroll = GUILayout.BeginScrollView(mScroll, GUILayout.Height(200));
		for(int i = 0; i < players.Length; i++){
			// Lists everyone not on team 2 or -1, so team 0 players appear here as well as in the
			// Insurgents window.
			if(players[i].team == 2 || players[i].team == -1){
				continue;
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label("" + players[i].name, GUILayout.Width(195));
			if(ctf || sd)GUILayout.Label("" + players[i].objectivePoints, GUILayout.Width(135));
			GUILayout.Label("" + players[i].kills, GUILayout.Width(145));
			GUILayout.Label("" + players[i].deaths, GUILayout.Width(135));
			string KD = (float.Parse(players[i].kills.ToString()) / float.Parse(players[i].deaths.ToString())).ToString("N2");
			if(KD == "NaN")
				KD = "0";
			GUILayout.Label(KD, GUILayout.Width(70));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}
	
	public void InsurgentScoreBoard(int windowID){
		PlayerNode[] players = gameSetup.playerList;
		GUILayout.BeginHorizontal();
		GUILayout.Label("Name", GUILayout.Width(200));
		if(ctf)GUILayout.Label("Captures", GUILayout.Width(135));
		else if (sd)GUILayout.Label("Com Damage", GUILayout.Width(135));
		GUILayout.Label("Kills", GUILayout.Width(135));
		GUILayout.Label("Deaths", GUILayout.Width(135));
		GUILayout.Label("K/D Ratio", GUILayout.Width(70));
		GUILayout.EndHorizontal();
		iScroll = GUILayout.BeginScrollView(iScroll, GUILayout.Height(200));
		for(int i = 0; i < players.Length; i++){
			// Lists everyone not on team 1 or -1, the mirror of the Marines window.
			if(players[i].team == 1 || players[i].team == -1){
				continue;
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label("" + players[i].name, GUILayout.Width(195));
			if(ctf || sd)GUILayout.Label("" + players[i].objectivePoints, GUILayout.Width(135));
			GUILayout.Label("" + players[i].kills, GUILayout.Width(145));
			GUILayout.Label("" + players[i].deaths, GUILayout.Width(135));
			string KD = (float.Parse(players[i].kills.ToString()) / float.Parse(players[i].deaths.ToString())).ToString("N2");
			if(KD == "NaN")
				KD = "0";
			GUILayout.Label(KD, GUILayout.Width(70));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}
	
	public void CaptureTheFlagScoreboard(){
		// Draws the same two windows as Team Deathmatch. Only the ctf flag set by the caller adds
		// the Captures column.
		mWindowRect = GUILayout.Window(2, mWindowRect, MarineScoreBoard, "Marines", GUILayout.MaxHeight(200));
		iWindowRect = GUILayout.Window(3, iWindowRect, InsurgentScoreBoard, "Insurgents", GUILayout.MaxHeight(200));
	}
	
	public void SearchAndDestroyScoreboard(){
		mWindowRect = GUILayout.Window(2, mWindowRect, MarineScoreBoard, "Marines", GUILayout.MaxHeight(200));
		iWindowRect = GUILayout.Window(3, iWindowRect, InsurgentScoreBoard, "Insurgents", GUILayout.MaxHeight(200));
	}
	
	public void FindGameTypeScoreboard(string t){
		// Window ids 1, 2 and 3 belong to the scoreboards. The three free-for-all types share one
		// window.
		switch (t) {
		case "DeathmatchScoreboard":
			dmWindowRect = GUILayout.Window(1, dmWindowRect, DeathmatchScoreboard, "Scoreboard", GUILayout.MaxHeight(500));
			break;
		case "TeamDeathmatchScoreboard":
			TeamDeathmatchScoreboard();
			break;
		case "CaptureTheFlagScoreboard":
			CaptureTheFlagScoreboard();
			ctf = true;
			break;
		case "SearchAndDestroyScoreboard":
			SearchAndDestroyScoreboard();
			sd = true;
			break;
		case "LastManStandingScoreboard":
			dmWindowRect = GUILayout.Window(1, dmWindowRect, DeathmatchScoreboard, "Scoreboard", GUILayout.MaxHeight(500));
			break;
		case "ZombiesScoreboard":
			dmWindowRect = GUILayout.Window(1, dmWindowRect, DeathmatchScoreboard, "Scoreboard", GUILayout.MaxHeight(500));
			break;
		default:
			Debug.Log("Unknown Gametype\"" + t + "\"");
			break;
		}
	}
	

	public void ServerInfoWindow(int windowID){
		// Returns without drawing while disconnected. Each message is laid out once in
		// customStyles[46] and then redrawn in its own colour style over the same rect. Alerts use
		// style 33, "[Server]" notices style 20, messages to all styles 4 and 3, and own-team
		// messages the team colour. Other teams' messages are skipped, with j counting them.
		GUI.depth = 0;
		if(!PhotonNetwork.connected)
			return;
		GUILayout.Space(15);
		var labelRect = new Rect();
		int j = 0;
		for(int i = 0; i < messages.Count; i++){
			if(i > 5 + j)
				return;
			
			
			if(messages[i].isAlert){
				GUILayout.BeginHorizontal();
				GUILayout.Label("" + messages[i].sentFrom + ":", skin.customStyles[46]);
				labelRect = GUILayoutUtility.GetLastRect();
				GUI.Label(labelRect, "" + messages[i].sentFrom + ":", skin.customStyles[33]);
				GUILayout.Label("" + messages[i].body, skin.customStyles[47]);
				labelRect = GUILayoutUtility.GetLastRect();
				GUI.Label(labelRect, "" + messages[i].body, skin.customStyles[33]);
				
				GUILayout.EndHorizontal();
			}
			else if(messages[i].sentFrom == "[Server]"){
				GUILayout.BeginHorizontal();
				GUILayout.Label("" + messages[i].sentFrom + ":", skin.customStyles[46]);
				labelRect = GUILayoutUtility.GetLastRect();
				GUI.Label(labelRect, "" + messages[i].sentFrom + ":", skin.customStyles[20]);
				GUILayout.Label("" + messages[i].body, skin.customStyles[47]);
				labelRect = GUILayoutUtility.GetLastRect();
				GUI.Label(labelRect, "" + messages[i].body, skin.customStyles[20]);
				GUILayout.EndHorizontal();
			}
			else if(messages[i].to == 0){
				GUILayout.BeginHorizontal();
				GUILayout.Label("" + messages[i].sentFrom + ":", skin.customStyles[46]);
				labelRect = GUILayoutUtility.GetLastRect();
				GUI.Label(labelRect, "" + messages[i].sentFrom + ":", skin.customStyles[4]);
				GUILayout.Label("" + messages[i].body, skin.customStyles[47]);
				labelRect = GUILayoutUtility.GetLastRect();
				GUI.Label(labelRect, "" + messages[i].body, skin.customStyles[3]);
				GUILayout.EndHorizontal();
			}
			else if(messages[i].to == GameSetup.team){
				GUILayout.BeginHorizontal();
				GUILayout.Label("" + messages[i].sentFrom + " [Team]" + ":", skin.customStyles[46]);
				labelRect = GUILayoutUtility.GetLastRect();
				Color gc = GUI.color;
				GUI.color = teamChatColor;
				GUI.Label(labelRect, "" + messages[i].sentFrom + " [Team]" + ":", skin.customStyles[4]);
				GUI.color = gc;
				GUILayout.Label("" + messages[i].body, skin.customStyles[47]);
				labelRect = GUILayoutUtility.GetLastRect();
				GUI.color = teamChatColor;
				GUI.Label(labelRect, "" + messages[i].body, skin.customStyles[3]);
				GUI.color = gc;
				GUILayout.EndHorizontal();
			}
			else{
				j++;
				continue;
			}
		}
	}
	
	public void KickPlayersWindow(int windowID){
		// Shows server name, game type and player count. The master client also gets one button
		// per other player, newest first. A click sends that player the "KickPlayer" RPC and
		// resets the info rect's width to 0 so it re-fits.
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical(GUILayout.Width(200));
		GUILayout.Label("Server: " + serverName);
		GUILayout.Label("Game Type: " + gameRules._gameType);
		GUILayout.Label("Connected Players: " + gameSetup.playerList.Length + " / " + gameSetup.maxPlayers);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndHorizontal();
		if(PhotonNetwork.isMasterClient && gameSetup.playerList.Length > 0){
			GUI.Box(new Rect(320, 10, 140, serverInfoWindowRect.height - 25), "");
			playerScroll = GUILayout.BeginScrollView(playerScroll, GUILayout.MinWidth(135));
			for(int i = gameSetup.playerList.Length-1; i >= 0; i--){
				if(gameSetup.playerList[i].player != PhotonNetwork.player){
					if(GUILayout.Button("" + gameSetup.playerList[i].name + " - K: " + gameSetup.playerList[i].kills + " - D: " + gameSetup.playerList[i].deaths)){
						gameSetup.photonView.RPC("KickPlayer", gameSetup.playerList[i].player);
						serverInfoWindowRect = new Rect(serverInfoWindowRect.x, serverInfoWindowRect.y, 0, 130);
					}
				}
			}
			GUILayout.EndScrollView();
		}
	}
	
	public void OptionsWindow(int windowID){
		GUILayout.BeginHorizontal(skin.GetStyle("Box"));
		GUILayout.FlexibleSpace();
		// The active tab is drawn greyed in customStyles[24] and can't be clicked. Changing tab
		// zeroes oRect.height so the window shrinks to the new content.
		if(optionType == OptionType.Video)
			GUILayout.Button("Graphics", skin.customStyles[24], GUILayout.Height(25), GUILayout.Width(100));
		else if(GUILayout.Button("Graphics", skin.customStyles[8], GUILayout.Height(25), GUILayout.Width(100))){
			optionType = OptionType.Video;
			oRect.height = 0;
		}
		GUILayout.Space(5);
		if(optionType == OptionType.Controls)
			GUILayout.Button("Controls", skin.customStyles[24], GUILayout.Height(25), GUILayout.Width(100));
		else if(GUILayout.Button("Controls", skin.customStyles[8], GUILayout.Height(25), GUILayout.Width(100))){
			optionType = OptionType.Controls;
			oRect.height = 0;
		}
		GUILayout.Space(5);
		if(optionType == OptionType.Audio)
			GUILayout.Button("Audio", skin.customStyles[24], GUILayout.Height(25), GUILayout.Width(100));
		else if(GUILayout.Button("Audio", skin.customStyles[8], GUILayout.Height(25), GUILayout.Width(100))){
			optionType = OptionType.Audio;
			oRect.height = 0;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		if(optionType == OptionType.Video){
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(skin.GetStyle("Box"), GUILayout.MinHeight(250), GUILayout.MinWidth(600));
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginVertical();
			GUILayout.Space(10);
			GUILayout.FlexibleSpace();
			_QualityControl.enableShadows = GUILayout.Toggle(_QualityControl.enableShadows, "Real Time Shadows", GUILayout.Width(150));
			// With shadows on, the distance is held between 20 and 150. With them off it becomes 0
			// with a single cascade.
			if(_QualityControl.enableShadows) QualitySettings.shadowDistance = Mathf.Clamp(QualitySettings.shadowDistance, 20, 150);
			else {QualitySettings.shadowDistance = 0; QualitySettings.shadowCascades = 1;}
			GUILayout.FlexibleSpace();
			GUILayout.Label("Shadow Distance");
			QualitySettings.shadowDistance = GUILayout.HorizontalSlider(QualitySettings.shadowDistance, 20f, 150f);	
			GUILayout.FlexibleSpace();
			GUILayout.Label("Shadow Cascades");
			// The slider is truncated to int, so 3.9 gives 3 and 4 is reached only at the far
			// right end.
			QualitySettings.shadowCascades = (int)GUILayout.HorizontalSlider(QualitySettings.shadowCascades, 1, 4);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			
			
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.Label("Texture Quality");
			texQualityScroll = GUILayout.BeginScrollView(texQualityScroll, false, false, skin.GetStyle("horizontalscrollbar"), skin.GetStyle("verticalscrollbar"), skin.GetStyle("Box"), GUILayout.Width(150), GUILayout.MinHeight(85));
			GUILayout.FlexibleSpace();
			// Stores 0 for Very High through 3 for Low in _QualityControl.texQuality.
			if(GUILayout.Button("Very High")){
				_QualityControl.texQuality = 0;
			}
			if(GUILayout.Button("High")){
				_QualityControl.texQuality = 1;
			}
			if(GUILayout.Button("Medium")){
				_QualityControl.texQuality = 2;
			}
			if(GUILayout.Button("Low")){
				_QualityControl.texQuality = 3;
			}
			GUILayout.EndScrollView();
			GUILayout.FlexibleSpace();
			GUILayout.Label("Fullscreen Resolution");
			fullScreenScroll = GUILayout.BeginScrollView(fullScreenScroll, false, false, skin.GetStyle("horizontalscrollbar"), skin.GetStyle("verticalscrollbar"), skin.GetStyle("Box"), GUILayout.Width(150), GUILayout.MinHeight(85));
			var i = 0;
			// i counts along with the foreach so each button applies its own resolution, always in
			// fullscreen.
			foreach(var r in resolutions){
				if(GUILayout.Button("" + r.width + "x" + r.height)){
					Screen.SetResolution(resolutions[i].width, resolutions[i].height, true);
				}
				i++;
			}
			GUILayout.EndScrollView();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			_QualityControl.enableAF = GUILayout.Toggle(_QualityControl.enableAF, "Anisotropic Filtering", GUILayout.Width(150));
			if(_QualityControl.enableAF)
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
			else
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
			GUILayout.FlexibleSpace();
			// The toggles are read into temporaries, and ApplyOptions runs only on the event where
			// one of them changes rather than on every GUI event.
			bool tccc = GUILayout.Toggle(ccc, "Color Correction", GUILayout.Width(150));
			GUILayout.FlexibleSpace();
			bool tfxaa = GUILayout.Toggle(fxaa, "Anti Aliasing", GUILayout.Width(150));
			GUILayout.FlexibleSpace();
			bool tvignetting = GUILayout.Toggle(vignetting, "Vignetting", GUILayout.Width(150));
			GUILayout.FlexibleSpace();
			bool tssao = GUILayout.Toggle(ssao, "Ambient Occlusion", GUILayout.Width(150));
			GUILayout.FlexibleSpace();
			if(tccc!=ccc||tfxaa!=fxaa||tvignetting!=vignetting||tssao!=ssao){
				ccc = tccc;
				fxaa = tfxaa;
				vignetting = tvignetting;
				ssao = tssao;
				_QualityControl.ApplyOptions(ccc, fxaa, vignetting, ssao, _QualityControl.enableShadows, QualitySettings.shadowDistance, QualitySettings.shadowCascades, _QualityControl.enableAF, false);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
		}
		else if(optionType == OptionType.Controls){
			GUILayout.BeginHorizontal(skin.GetStyle("Box"));
			// Reads the saved settings on every event. Reset writes the defaults: "fps" 0, scope
			// toggle 0 and sensitivity 1.
			int startScopeToggle = PlayerPrefs.GetInt("scopeToggle", 0);
			var startSens = PlayerPrefs.GetFloat("mouseSensitivity", 1f);
			bool scopeToggle = false;
			if(startScopeToggle == 1) scopeToggle = true;
			else scopeToggle = false;
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("Reset to Defaults")){
				PlayerPrefs.SetInt("fps", 0);
				PlayerPrefs.SetInt("scopeToggle", 0);
				startSens = 1;
				PlayerPrefs.SetFloat("mouseSensitivity", 1);
			}
			GUILayout.FlexibleSpace();
			bool tScopeToggle = GUILayout.Toggle(scopeToggle, "Scope Toggle");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Mouse Sensitivity " + "(" + startSens.ToString("f2") + ")");
			// The slider runs from 0.05 to 2. The value is saved and pushed to the camera on every
			// event while this tab is shown.
			startSens = GUILayout.HorizontalSlider(startSens, 0.05f, 2f, GUILayout.Width(75));
			PlayerPrefs.SetFloat("mouseSensitivity", startSens);
			playerCamera.mouseSensitivityModifier = startSens;
			GUILayout.FlexibleSpace();
			// The scope toggle is persisted as 1 or 0 and copied to playerControl only when it
			// changes.
			if(tScopeToggle != scopeToggle){
				scopeToggle = tScopeToggle;
				if(scopeToggle){
					PlayerPrefs.SetInt("scopeToggle", 1);
					playerControl.shouldToggleScope = true;
				}else{
					PlayerPrefs.SetInt("scopeToggle", 0);
					playerControl.shouldToggleScope = false;
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal(skin.GetStyle("Box"), GUILayout.MinHeight(125));
			GUILayout.BeginVertical();
			GUILayout.Label("Movement", skin.customStyles[3]);
			movementScroll = GUILayout.BeginScrollView(movementScroll, false, false, skin.GetStyle("horizontalscrollbar"), skin.GetStyle("verticalscrollbar"), skin.GetStyle("Box"), GUILayout.Width(200), GUILayout.Height(125));
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			GUILayout.Label("Left", skin.customStyles[3]);
			GUILayout.Label("Right", skin.customStyles[3]);
			GUILayout.Label("Forward", skin.customStyles[3]);
			GUILayout.Label("Backward", skin.customStyles[3]);
			GUILayout.Label("Sprint", skin.customStyles[3]);
			GUILayout.Label("Jump", skin.customStyles[3]);
			GUILayout.Label("Crouch", skin.customStyles[3]);
			GUILayout.Label("Swap Camera Left", skin.customStyles[3]);
			GUILayout.Label("Swap Camera Right", skin.customStyles[3]);
			GUILayout.Label("Use", skin.customStyles[3]);
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			// The bindings are fixed text. The TextField results are discarded, so the shown keys
			// can't be edited.
			GUILayout.TextField("A", skin.customStyles[25]);
			GUILayout.TextField("D", skin.customStyles[25]);
			GUILayout.TextField("W", skin.customStyles[25]);
			GUILayout.TextField("S", skin.customStyles[25]);
			GUILayout.TextField("Shift", skin.customStyles[25]);
			GUILayout.TextField("Space", skin.customStyles[25]);
			GUILayout.TextField("C", skin.customStyles[25]);
			GUILayout.TextField("Q", skin.customStyles[25]);
			GUILayout.TextField("E", skin.customStyles[25]);
			GUILayout.TextField("F", skin.customStyles[25]);
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			GUILayout.Label("Combat", skin.customStyles[3]);
			combatScroll = GUILayout.BeginScrollView(combatScroll, false, false, skin.GetStyle("horizontalscrollbar"), skin.GetStyle("verticalscrollbar"), skin.GetStyle("Box"), GUILayout.Width(200), GUILayout.Height(125));
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			GUILayout.Label("Shoot", skin.customStyles[3]);
			GUILayout.Label("Scope", skin.customStyles[3]);
			GUILayout.Label("Melee", skin.customStyles[3]);
			GUILayout.Label("Reload", skin.customStyles[3]);
			GUILayout.Label("Select Primary", skin.customStyles[3]);
			GUILayout.Label("Select Secondary", skin.customStyles[3]);
			GUILayout.Label("Select Equipment", skin.customStyles[3]);
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			GUILayout.TextField("Mouse 1", skin.customStyles[25]);
			GUILayout.TextField("Mouse 2", skin.customStyles[25]);
			GUILayout.TextField("V", skin.customStyles[25]);
			GUILayout.TextField("R", skin.customStyles[25]);
			GUILayout.TextField("1", skin.customStyles[25]);
			GUILayout.TextField("2", skin.customStyles[25]);
			GUILayout.TextField("3", skin.customStyles[25]);
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			GUILayout.Label("Misc.", skin.customStyles[3]);
			miscScroll = GUILayout.BeginScrollView(miscScroll, false, false, skin.GetStyle("horizontalscrollbar"), skin.GetStyle("verticalscrollbar"), skin.GetStyle("Box"), GUILayout.Width(200), GUILayout.Height(125));
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			GUILayout.Label("Toggle First Person", skin.customStyles[3]);
			GUILayout.Label("Show Scoreboard", skin.customStyles[3]);
			GUILayout.Label("Show Options (In Game)", skin.customStyles[3]);
			GUILayout.Label("Chat", skin.customStyles[3]);
			GUILayout.Label("Chat (All)", skin.customStyles[3]);
			GUILayout.Label("Chat (Team)", skin.customStyles[3]);
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			GUILayout.TextField("X", skin.customStyles[25]);
			GUILayout.TextField("Tab", skin.customStyles[25]);
			GUILayout.TextField("O", skin.customStyles[25]);
			GUILayout.TextField("Enter", skin.customStyles[25]);
			GUILayout.TextField("T", skin.customStyles[25]);
			GUILayout.TextField("Y", skin.customStyles[25]);
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
		}
		else if(optionType == OptionType.Audio){
			GUILayout.BeginHorizontal(skin.GetStyle("Box"), GUILayout.Height(125));
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			// The percentage is floored: a volume of 0.456 shows "45%".
			GUILayout.Label("Volume " + Mathf.Floor(AudioListener.volume * 100) + "%", skin.customStyles[3]);
			AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 0, 1, GUILayout.Width(120));
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.FlexibleSpace();
		// Applies the graphics options and closes the window. If not waiting for weapon selection,
		// it returns to weapon selection when GameSetup.localRef exists and to the team panel
		// otherwise. While waiting, a living player returns to the team panel and a dead one to
		// neither, which lets WaitForSpawn finish.
		if(GUILayout.Button("Save and Close")){
			_QualityControl.ApplyOptions(ccc, fxaa, vignetting, ssao, _QualityControl.enableShadows, QualitySettings.shadowDistance, QualitySettings.shadowCascades, _QualityControl.enableAF, false);
			options = false;
			if(!waitingForWeaponSelect){
				if(GameSetup.localRef)
					weaponSelect = true;
				else
					pickTeam = true;
			}
			else{
				if(!health.dead)
					pickTeam = true;
			}
		}
		GUILayout.FlexibleSpace();
		// Re-centres the window every call from its current size, so the window can't be dragged
		// away.
		oRect.x = Screen.width / 2 - oRect.width / 2;
		oRect.y = Screen.height / 2 - oRect.height / 2; 
	}
	
	/// <summary>
	/// Hides the crosshair, scope overlay and blood effect, closes the menus and sets gameOver,
	/// then starts loading the map named in the rules. The loop waits in one-second steps and ends
	/// at the first check after more than 9 seconds; for example 9.02 seconds gives Floor(0.98) =
	/// 0.
	/// </summary>
	public IEnumerator EndRound(){
		crosshairTexture.enabled = false;
		if(playerWeapons && playerWeapons.scoped)
			playerControl.FadeFromScope();
		bloodGradiantTexture.enabled = false;
		pickTeam = false;
		weaponSelect = false;
		gameOver = true;
		float endTime = Time.time;
		gameSetup.StartCoroutine(gameSetup.StreamAndLoadMap(Time.time, gameRules.mapName));
		
		while(true){
			float bufferTime = Mathf.Floor(10 - (Time.time - endTime));
			if(bufferTime <= 0){
				break;
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	
	public IEnumerator WaitForSpawn(){
		// Opens weapon selection with the camera locked until both weapon selection and options
		// are closed. waitingForWeaponSelect clears after half the death time: a deathTime of 6
		// clears it after 3 seconds.
		float startedWaiting = Time.time;
		changedSelection = false;
		waitingForWeaponSelect = true;
		weaponSelect = true;
		playerCamera.cameraLock = true;
		while(weaponSelect || options){
			if(Time.time - startedWaiting > health.deathTime / 2)
				waitingForWeaponSelect = false;
			yield return null;
		}
		playerCamera.cameraLock = false;
		yield break;
	}
	
	public void Options(){
		
		// Opens the menu panel over the game: hides crosshair, scope and HUD, locks the camera and
		// stops firing. The rigidbody keeps only vertical movement, because X and Z position and
		// all rotation are frozen.
		postProcessControl.Model(true);
		
		HideCrosshair();
		
		playerHud.drawHud = false;
		pickTeam = true;
		playerControl.myRigidbody.constraints = RigidbodyConstraints.None;
		playerControl.myRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		playerCamera.cameraLock = true;
		playerControl.canFire = false;
	}
	
	public void CrosshairUp(){
		// Moves one stage wider, stopping at the last index.
		if(xhs+1 < crosshair.Length)
			xhs++;
	}
	
	public void CrosshairDown(){
		// Moves one stage narrower, stopping at index 0.
		if(xhs-1 >= 0)
			xhs--;
	}
	
	public void HideCrosshair(){
		crosshairTexture.enabled = false;
		scopeTexture.enabled = false;
	}
	
	public void ShowCrosshair(){
		crosshairTexture.enabled = true;
	}
	
	public void HasDied(){
		// Dropping the flag on death means a pending loadout change is no longer flagged once the
		// player has died.
		if(needToChangeLoadout)needToChangeLoadout = false;
		ShowCrosshair();
	}
	
	public string[] Split(string text, int charCount) { 
		// Cuts text into pieces of charCount, with any remainder as a shorter last piece. The
		// piece count is (Length - 1) / charCount + 1: 150 characters at 75 give 2 pieces, and 151
		// give 3 (75, 75, 1). Empty text gives an empty array.
		if (text.Length == 0){ 
			return new string[0]; 
		} else { 
			int wordCount = (text.Length - 1) / charCount + 1; 
			var stringArray = new string[wordCount]; 
			for (int i = 0; i < wordCount-1; i++) {       
				stringArray[i] = text.Substring (i*charCount, charCount); 
			} 
			stringArray[wordCount - 1] = text.Substring ((wordCount-1) * charCount); 
			return stringArray; 
		}
	}
	
	public IEnumerator CheckGameVersion(){
		// Requests a message for this build's AchievementManager.versionNumber. Any non-empty
		// response text is shown in the red banner until it is dismissed.
		WWW www = new WWW("https://updates.example/_resources/inc/getVersionMessage.php?version=" + AchievementManager.versionNumber);
        yield return www;
		if(www.text!=""){
			warningBanner = true;
			errorBannerText = www.text;
		}
	}
}
