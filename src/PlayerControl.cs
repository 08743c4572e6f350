/*
 * Controls one networked player character: the owning client reads input, moves a Rigidbody
 * relative to the main camera, picks locomotion and upper-body animation clips, and handles
 * aiming, scoping, melee, grenade cooking, jumping, fall damage and flag pickups. Awake caches
 * components and scene objects and sets up animation layers. The Spawn RPC then starts either the
 * DetectInput loop on the owner or SyncAnimations on remote copies, which only crossfades whatever
 * animName and additiveAnim hold. On the owner, Decide runs once per input frame: it calls
 * Animations, Move and Rotate, then branches on weaponType for firing, reload and scope handling.
 * Public fields such as the input flags, stance, state, animName and additive are shared between
 * these methods and read by other components, so the order of calls inside Decide matters.
 */
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// Sits on the player prefab next to Health, PlayerWeapons, Animation, Rigidbody and a
/// CapsuleCollider, all of which Awake and the movement code fetch and cast without null checks.
/// </summary>
[System.Serializable]
public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Hidden in Spawn and shown only during a pistol melee in MeleeAttack, where its child "Mesh"
    /// gets a fixed pose for each of the two swings.
    /// </summary>
    public GameObject knife;

    /// <summary>
    /// Played at the start of the MeleeKnife05 swing, whether or not it hits.
    /// </summary>
    public AudioClip knifeSlash;
    /// <summary>
    /// Played after a rifle melee once CheckMeleeHitbox has found a Health on the target.
    /// </summary>
    public AudioClip meleeHit;
    /// <summary>
    /// Played after a knife swing that hits, delayed by the swing's real duration (clip length
    /// divided by its playback speed).
    /// </summary>
    public AudioClip knifeHit;

    //camera mode
    public bool firstPerson = false;
    /// <summary>
    /// Copied from photonView.isMine in Awake; LateUpdate, StartJump, JumpFall and OnTriggerEnter
    /// branch on it so that only the owning client aims the look bone, applies fall damage and
    /// touches flags.
    /// </summary>
    public bool isLocalPlayer;

    //model id
    public PhotonViewID id;
    /// <summary>
    /// Its dead flag holds DetectInput in the waiting loop; Spawn sets its friendly-fire and
    /// respawn rules from the game type.
    /// </summary>
    public Health health;

    //team
    public int team;
    public float vertAim;
    /// <summary>
    /// Seconds with no key held, no mouse movement and no flag carried; once it passes 5,
    /// DetectInput plays idle clips instead of calling Decide.
    /// </summary>
    public float idleTime;
    /// <summary>
    /// Climbs every input frame and drops to zero while sprinting or idle; past 10 seconds it
    /// raises playerHud.sprintHelper.
    /// </summary>
    public float idleSprintTime;

    /// <summary>
    /// When false, Decide still sets drag, camera position and frame time and can open options, but
    /// skips animation, movement, weapons, scope fades, camera side swaps and melee.
    /// </summary>
    public bool canFire = true;
    /// <summary>
    /// Set from raw input only while grounded in Move; Decide reads it on the next frame, where a
    /// magnitude under 1 selects the high ground drag, and a zero value with mouse X movement makes
    /// Move play turn-in-place clips.
    /// </summary>
    public Vector3 moveDir = Vector3.zero;

    /// <summary>
    /// Standing or Crouched; selects the locomotion state method in Animations, the speed factor in
    /// Move and the capsule shape in Crouch.
    /// </summary>
    public CharacterStance _characterStance;
    /// <summary>
    /// Decide sets Run or Jog from the sprint input, the state methods overwrite it from the input
    /// direction, and Animations reads it to choose a playback-speed clamp.
    /// </summary>
    public CharacterState _characterState;
    //Animation clamping
    public float maxJumpClamp = 1.2f;
    public float maxRunClamp = 1.3f;
    public float maxJogClamp = 1.2f;

    /// <summary>
    /// Cleared by a scroll-wheel weapon change, by Fire while meleeing and by DeathReset;
    /// StartGrenadeCook refuses to start while it is set.
    /// </summary>
    public bool firing = false;
    /// <summary>
    /// Rotated in LateUpdate, which Unity runs after animation has posed the skeleton, so the aim
    /// direction overrides the clip for this bone.
    /// </summary>
    public Transform lookBone;


    //player name
    public string playerName;
    /// <summary>
    /// Name label found among the children; Start turns it to face the screen and SetPlayerInfo
    /// fills or blanks it.
    /// </summary>
    public TextMesh textMesh;
    /// <summary>
    /// Passed to the camera by ActivateCamera; its local X is lerped for shoulder swaps and its
    /// local Y for crouch height.
    /// </summary>
    public Transform camTar;

    //move speed
    public float speed = 10.0f;

    //gravity strength
    public float gravity = 10.0f;
    /// <summary>
    /// Per-axis cap on horizontal velocity change in one Move call: with a target x of 18 and a
    /// current x of 2 the change of 16 is clamped to 10.
    /// </summary>
    public float maxVelocityChange = 10.0f;

    //jumping
    public bool canJump = true;
    /// <summary>
    /// Raised by StartJump and cleared by JumpLand; while raised, Move treats the body as airborne
    /// and Animations skips ground locomotion.
    /// </summary>
    public bool jumping = false;
    public float jumpHeight = 2.0f;
    /// <summary>
    /// Recomputed at the top of every Move from DistToGround and jumping.
    /// </summary>
    public bool grounded = false;

    //layermask to restrict casting
    private int layerMask = 8587520;
    /// <summary>
    /// Used only by HoverCast, so hover highlighting has its own layer selection.
    /// </summary>
    private int pickupLayermask = 557056;


    /// <summary>
    /// Moved to layer 23 by FirstPerson and back to 8 by ThirdPerson.
    /// </summary>
    public SkinnedMeshRenderer skinnedMeshRender;
    /// <summary>
    /// Applied to lookBone on copies that are not the local player.
    /// </summary>
    public Quaternion smoothedLookBoneRot;

    /// <summary>
    /// FallDamage ignores any call within one second of the previous one.
    /// </summary>
    float lastFallDamageTime;

    //fader
    bool fading = false;
    /// <summary>
    /// Screen-covering texture whose alpha BlackFade animates between 0 and 1.
    /// </summary>
    GUITexture fadeTex;
    /// <summary>
    /// A 512-pixel scope image plus four edge panels that Scope sizes to fill the rest of the
    /// screen.
    /// </summary>
    GUITexture scopeCrosshairTex, scopeLeft, scopeRight, scopeTop, scopeBottom;
    /// <summary>
    /// Hidden while the scope overlay is shown and shown again when it is removed.
    /// </summary>
    GUITexture crosshairTex;
    Quaternion destRotation;
    
    //network sync
    public PhotonView photonView;

    /// <summary>
    /// scopeToggle is flipped on each right-button release while holding a rifle or pistol in
    /// toggle mode; BreakScope clears it.
    /// </summary>
    public bool crouchToggle, scopeToggle;
    /// <summary>
    /// Read from PlayerPrefs in Awake; shouldToggleScope switches scoping between holding the right
    /// button and toggling on its release.
    /// </summary>
    public bool shouldToggleCrouch, shouldToggleScope;
    /// <summary>
    /// While set, sprinting, jumping and idle timing are blocked, and touching the own team's flag
    /// at its base scores a capture.
    /// </summary>
    public bool hasFlag = false;

    //references to other scripts
    public GameRules gameRules;
    /// <summary>
    /// Found on the PlayerGUI object; Awake hands it this instance.
    /// </summary>
    private ScoreTracker scoreTracker;
    public PlayerGUI playerGUI;
    public PlayerHUD playerHud;
    private PlayerAnimation playerAnimation;
    private PlayerWeapons playerWeapons;
    public PlayerCamera playerCamera;
    /// <summary>
    /// Main camera cached in Awake; screen-centre rays in UseCast and CenterCast and the near clip
    /// plane changes go through it.
    /// </summary>
    private Camera cam;
    private Transform camTransform;
    public Rigidbody myRigidbody;
    public Transform myTransform;
    private GameSetup gameSetup;
    private Animation _animation;

    /// <summary>
    /// startedReload marks that Decide has already begun the reload clip and dropped the scope for
    /// the current reload, so neither repeats while reloading stays true.
    /// </summary>
    public bool reloading = false, startedReload = false;
    /// <summary>
    /// Every upper-body clip gets this bone as its mixing transform in Awake, so those clips drive
    /// only this bone and its children while the lower body keeps the locomotion clip.
    /// </summary>
    public Transform mixBone;
    /// <summary>
    /// Scaled to zero in first person and used as the origin of the forward linecast in
    /// CanMoveForward.
    /// </summary>
    public Transform head;

    //Animation
    public bool additive;

    public bool sprinting;
    /// <summary>
    /// Locomotion clip chosen by the state methods; Animations and SyncAnimations crossfade it, and
    /// an empty value is skipped by SyncAnimations.
    /// </summary>
    public string animName = "";
    public string additiveAnim = "";
    /// <summary>
    /// Animations stores the position here at its end and measures the next call's movement from
    /// it.
    /// </summary>
    Vector3 lastPos;
    Vector3 velocity;

    /// <summary>
    /// Filled once per input frame in DetectInput from named buttons and axes; the names ending in
    /// D and U hold the press and release of that frame only.
    /// </summary>
    public bool x, oneD, twoD, threeD, f, fd, r, e, q;
    public float l;
    public bool c;
    public float h, v;
    public bool s;
    public float mx, my, ms;
    public bool m1, m1D, m1U, m2, m2D, m2U, o, sb, esc, expandChat;
    public Vector3 tilt;
    /// <summary>
    /// Latest targets of LerpToPosX and LerpToPosY; a newer lerp overwrites the value, and an older
    /// coroutine sees the mismatch and stops.
    /// </summary>
    float xl, yl;
    /// <summary>
    /// Frame time captured in Decide and used for the gravity term in Move.
    /// </summary>
    float thisDeltaTime;

    public Flag flagScript;

    /// <summary>
    /// Unit direction from the camera to lookPos, computed in LateUpdate.
    /// </summary>
    Vector3 clampedLookAngle;

    /// <summary>
    /// Point hit by CenterCast at the start of each Move; when the cast hits nothing it is the
    /// default hit point, the zero vector.
    /// </summary>
    public Vector3 lookPos;
    /// <summary>
    /// Camera position captured each Decide and used as the origin of the look direction in
    /// LateUpdate.
    /// </summary>
    public Vector3 localCamPosition;
    public Vector3 destLookRot;

    /// <summary>
    /// Single-press melee input; Decide sends it as a MeleeAttack RPC to every client.
    /// </summary>
    bool melee = false;

    /// <summary>
    /// Set while StartGrenadeCook holds a grenade and cleared by GrenadeToss, so a second cook
    /// cannot start meanwhile.
    /// </summary>
    public bool cooking = false;
    /// <summary>
    /// Raised while a LerpToPosX or LerpToPosY coroutine is moving camTar; either coroutine lowers
    /// its flag when within 0.05 of the target.
    /// </summary>
    public bool xLerping, yLerping;
    /// <summary>
    /// False in Deathmatch and Last Man Standing, true in every other game type; set by Spawn.
    /// </summary>
    public bool teamMode;

    /// <summary>
    /// Cached states whose layers, speeds and mixing are set in Awake.
    /// </summary>
    AnimationState pullOut, leftTurn, rightTurn, crouchLeftTurn, crouchRightTurn,
        standingAim, standingFire, standingAimShoot,
        crouchAim, crouchFire, crouchAimShoot,
        reloadRifle,
        standingAimPistol, standingFirePistol, standingAimShootPistol,
        crouchAimPistol, crouchFirePistol, crouchAimShootPistol,
        reloadPistol;

    AnimationState grenadePullOut, grenadeHold, grenadePullBack, grenadeToss;
    /// <summary>
    /// Pickup currently under the hover ray; HoverCast calls HoverExit on it when the ray leaves it
    /// or moves to another pickup.
    /// </summary>
    PlayerPickup lastUseHit;

    /// <summary>
    /// Guards MeleeAttack against overlapping swings and makes Fire skip weapon fire while a swing
    /// runs.
    /// </summary>
    public bool meleeing;

    /// <summary>
    /// Runs before Start on every copy: it caches components from this object, from the main camera
    /// and from scene objects found by name ("Global", "Rules", the fade, crosshair and scope
    /// textures), so a missing object causes a null dereference. It then assigns animation layers:
    /// 1 for jumps, 2 for idle, aim, hold and mix overlays, 3 for reloads, melee, shotgun cock and
    /// grenade pull-out, pull-back and throw, 4 for weapon pull-outs. In Unity's Animation blending
    /// higher layers take weight first, so a reload on layer 3 overrides an aim pose on layer 2 for
    /// the mixed bones.
    /// </summary>
    public void Awake()
    {
        health = (Health)GetComponent(typeof(Health));
        _animation = (Animation)GetComponent(typeof(Animation));
        playerWeapons = (PlayerWeapons)GetComponent(typeof(PlayerWeapons));
        gameSetup = (GameSetup)GameObject.Find("Global").GetComponent(typeof(GameSetup));
        photonView = PhotonView.Get(this);
        isLocalPlayer = photonView.isMine;
        myRigidbody = (Rigidbody)GetComponent(typeof(Rigidbody));
        myTransform = (Transform)GetComponent(typeof(Transform));
        cam = Camera.main;
        textMesh = (TextMesh)GetComponentInChildren(typeof(TextMesh));
        camTransform = cam.transform;
        skinnedMeshRender = (SkinnedMeshRenderer)GetComponentInChildren(typeof(SkinnedMeshRenderer));
        playerHud = (PlayerHUD)camTransform.GetComponent(typeof(PlayerHUD));
        playerCamera = (PlayerCamera)camTransform.GetComponent(typeof(PlayerCamera));
        id = photonView.viewID;
        playerGUI = (PlayerGUI)gameSetup.GetComponent(typeof(PlayerGUI));
        scoreTracker = (ScoreTracker)playerGUI.GetComponent(typeof(ScoreTracker));
        // Gives the score tracker a reference back to this player component.
        scoreTracker.playerControl = this;
        gameRules = (GameRules)GameObject.Find("Rules").GetComponent(typeof(GameRules));
        fadeTex = (GUITexture)GameObject.Find("FadeTexture").GetComponent(typeof(GUITexture));
        crosshairTex = (GUITexture)GameObject.Find("Crosshair").GetComponent(typeof(GUITexture));
        scopeCrosshairTex = (GUITexture)GameObject.Find("Scope").GetComponent(typeof(GUITexture));
        scopeRight = (GUITexture)GameObject.Find("ScopeRight").GetComponent(typeof(GUITexture));
        scopeLeft = (GUITexture)GameObject.Find("ScopeLeft").GetComponent(typeof(GUITexture));
        scopeTop = (GUITexture)GameObject.Find("ScopeTop").GetComponent(typeof(GUITexture));
        scopeBottom = (GUITexture)GameObject.Find("ScopeBottom").GetComponent(typeof(GUITexture));
        // Default for clips that are not given another wrap mode below, so locomotion cycles
        // repeat.
        _animation.wrapMode = WrapMode.Loop;

        AnimationState grenadeRunForward = _animation["RunForwardGrenade"];
        grenadeRunForward.layer = 3;
        // Restricted to mixBone so throwing while running only moves the upper body; the doubled
        // speed shortens the overlay.
        grenadeRunForward.AddMixingTransform(mixBone);
        grenadeRunForward.speed = 2;

        AnimationState meleeRifle = _animation["MeleeRifle"];
        meleeRifle.layer = 3;
        meleeRifle.AddMixingTransform(mixBone);
        // Once makes the melee clip stop after one play instead of repeating.
        meleeRifle.wrapMode = WrapMode.Once;

        AnimationState meleeKnife01 = _animation["MeleeKnife01"];
        meleeKnife01.layer = 3;
        meleeKnife01.AddMixingTransform(mixBone);
        meleeKnife01.wrapMode = WrapMode.Once;

        AnimationState meleeKnife02 = _animation["MeleeKnife02"];
        meleeKnife02.layer = 3;
        meleeKnife02.AddMixingTransform(mixBone);
        meleeKnife02.wrapMode = WrapMode.Once;

        AnimationState meleeKnife03 = _animation["MeleeKnife03"];
        meleeKnife03.layer = 3;
        meleeKnife03.AddMixingTransform(mixBone);
        meleeKnife03.wrapMode = WrapMode.Once;

        AnimationState meleeKnife04 = _animation["MeleeKnife04"];
        meleeKnife04.layer = 3;
        meleeKnife04.AddMixingTransform(mixBone);
        meleeKnife04.wrapMode = WrapMode.Once;

        AnimationState meleeKnife05 = _animation["MeleeKnife05"];
        meleeKnife05.layer = 3;
        meleeKnife05.AddMixingTransform(mixBone);
        meleeKnife05.wrapMode = WrapMode.Once;

        leftTurn = _animation["LeftTurn"];
        leftTurn.speed = 1.5f;
        rightTurn = _animation["RightTurn"];
        rightTurn.speed = 1.5f;
        crouchRightTurn = _animation["CrouchTurnRight"];
        crouchRightTurn.speed = 0.65f;
        crouchLeftTurn = _animation["CrouchTurnLeft"];
        crouchLeftTurn.speed = 0.65f;

        AnimationState standingIdle = _animation["StandingIdle"];
        standingIdle.layer = 2;
        AnimationState crouchIdle = _animation["Crouch"];
        crouchIdle.speed = 0.5f;
        AnimationState standingIdleP = _animation["StandingIdlePistol"];
        standingIdleP.layer = 2;
        AnimationState crouchIdleRifle = _animation["CrouchIdle"];
        crouchIdleRifle.layer = 2;
        AnimationState crouchIdlePistol = _animation["CrouchIdlePistol"];
        crouchIdlePistol.layer = 2;

        AnimationState cockShotgun = _animation["CockShotgun"];
        cockShotgun.layer = 3;
        cockShotgun.AddMixingTransform(mixBone);
        cockShotgun.speed = 0.65f;

        AnimationState claymoreHold = _animation["ClaymoreHold"];
        AnimationState supplyBoxHold = _animation["SupplyBoxHold"];
        AnimationState claymoreToss = _animation["ClaymoreToss"];
        AnimationState supplyBoxToss = _animation["SupplyBoxToss"];

        claymoreHold.layer = 2;
        supplyBoxHold.layer = 2;
        claymoreToss.layer = 2;
        supplyBoxToss.layer = 2;

        claymoreHold.AddMixingTransform(mixBone);
        supplyBoxHold.AddMixingTransform(mixBone);
        claymoreToss.AddMixingTransform(mixBone);
        supplyBoxToss.AddMixingTransform(mixBone);            

        AnimationState JogForwardShield = _animation["JogForwardAimShield"];
        JogForwardShield.layer = 2;
        JogForwardShield.AddMixingTransform(mixBone);
        AnimationState CrouchForwardShield = _animation["CrouchAimShield"];
        CrouchForwardShield.layer = 2;
        CrouchForwardShield.AddMixingTransform(mixBone);

        AnimationState standingShieldMix = _animation["StandingShieldMix"];
        standingShieldMix.layer = 2;
        standingShieldMix.AddMixingTransform(mixBone);

        AnimationState crouchShieldMix = _animation["CrouchShieldMix"];
        crouchShieldMix.layer = 2;
        crouchShieldMix.AddMixingTransform(mixBone);

        AnimationState jumpUpStart = _animation["JumpUpStart"];
        jumpUpStart.layer = 1;
        jumpUpStart.speed = 1.2f;
        jumpUpStart.wrapMode = WrapMode.Once;

        AnimationState runJumpForwardStart = _animation["RunJumpForwardStart"];
        runJumpForwardStart.layer = 1;
        runJumpForwardStart.speed = 1.2f;
        runJumpForwardStart.wrapMode = WrapMode.Once;

        AnimationState runJumpForwardFalling = _animation["RunJumpForwardFalling"];
        runJumpForwardFalling.layer = 1;
        runJumpForwardFalling.speed = 0.8f;
        // ClampForever holds the last frame of the falling clip until JumpLand replaces it,
        // however long the fall lasts.
        runJumpForwardFalling.wrapMode = WrapMode.ClampForever;

        AnimationState runJumpForwardLand = _animation["RunJumpForwardLand"];
        runJumpForwardLand.layer = 1;
        runJumpForwardLand.wrapMode = WrapMode.Once;

        AnimationState jumpUpFalling = _animation["JumpUpFalling"];
        jumpUpFalling.layer = 1;
        jumpUpFalling.speed = 0.8f;
        jumpUpFalling.wrapMode = WrapMode.ClampForever;

        AnimationState jumpUpLand = _animation["JumpUpLand"];
        jumpUpLand.layer = 1;
        jumpUpLand.wrapMode = WrapMode.Once;

        pullOut = _animation["PullOut"];
        pullOut.AddMixingTransform(mixBone);
        // Layer 4 puts weapon pull-outs above reload, melee and aim overlays.
        pullOut.layer = 4;
        pullOut.wrapMode = WrapMode.Once;
        AnimationState grenadePullOutState = _animation["GrenadePullOut"];
        grenadePullOutState.AddMixingTransform(mixBone);
        grenadePullOutState.layer = 4;
        grenadePullOutState.speed = 1.6f;
        grenadePullOutState.wrapMode = WrapMode.Once;
        AnimationState pistolPullOut = _animation["PullOutPistol"];
        pistolPullOut.AddMixingTransform(mixBone);
        pistolPullOut.layer = 4;
        pistolPullOut.wrapMode = WrapMode.Once;


        reloadRifle = _animation["ReloadRifle"];
        AnimationState reloadShotgun = _animation["ReloadShotgun"];
        standingAim = _animation["StandingAim"];
        crouchFire = _animation["CrouchShoot"];
        standingAimShoot = _animation["StandingAimShoot"];
        crouchAim = _animation["CrouchAim"];
        standingFire = _animation["StandingShoot"];
        crouchAimShoot = _animation["CrouchAimShoot"];
        AnimationState standingMix = _animation["StandingMix"];
        AnimationState standingPistolMix = _animation["StandingPistolMix"];

        reloadRifle.AddMixingTransform(mixBone);
        reloadShotgun.AddMixingTransform(mixBone);
        standingAim.AddMixingTransform(mixBone);
        standingFire.AddMixingTransform(mixBone);
        standingAimShoot.AddMixingTransform(mixBone);
        crouchAim.AddMixingTransform(mixBone);
        crouchFire.AddMixingTransform(mixBone);
        crouchAimShoot.AddMixingTransform(mixBone);

        standingMix.AddMixingTransform(mixBone);
        standingPistolMix.AddMixingTransform(mixBone);

        reloadRifle.layer = 3;
        reloadShotgun.layer = 3;
        // The shotgun reload plays at 2.5 times speed, the rifle clip reload at its own speed.
        reloadShotgun.speed = 2.5f;
        standingAim.layer = 2;
        standingFire.layer = 2;
        standingAimShoot.layer = 2;
        crouchAim.layer = 2;
        crouchFire.layer = 2;
        crouchAimShoot.layer = 2;
        standingMix.layer = 2;
        standingPistolMix.layer = 2;

        standingAim.speed = 0.25f;

        reloadRifle.wrapMode = WrapMode.Once;

        reloadPistol = _animation["ReloadPistol"];
        standingAimPistol = _animation["StandingAimPistol"];
        crouchFirePistol = _animation["CrouchShootPistol"];
        standingAimShootPistol = _animation["StandingAimShootPistol"];
        crouchAimPistol = _animation["CrouchAimPistol"];
        standingFirePistol = _animation["StandingShootPistol"];
        crouchAimShootPistol = _animation["CrouchAimShootPistol"];
        AnimationState crouchMix = _animation["CrouchMix"];
        AnimationState crouchPistolMix = _animation["CrouchPistolMix"];

        reloadPistol.AddMixingTransform(mixBone);
        standingFirePistol.AddMixingTransform(mixBone);
        crouchFirePistol.AddMixingTransform(mixBone);
        standingAimPistol.AddMixingTransform(mixBone);
        standingAimShootPistol.AddMixingTransform(mixBone);
        crouchAimPistol.AddMixingTransform(mixBone);
        crouchAimShootPistol.AddMixingTransform(mixBone);
        crouchMix.AddMixingTransform(mixBone);
        crouchPistolMix.AddMixingTransform(mixBone);

        reloadPistol.layer = 3;
        standingAimPistol.layer = 2;
        standingFirePistol.layer = 2;
        standingAimShootPistol.layer = 2;
        crouchAimPistol.layer = 2;
        crouchFirePistol.layer = 2;
        crouchAimShootPistol.layer = 2;
        crouchMix.layer = 2;
        crouchPistolMix.layer = 2;

        reloadPistol.wrapMode = WrapMode.Once;
        standingFirePistol.speed = 0.38f;
        standingAimShootPistol.speed = 0.68f;

        grenadePullOut = _animation["GrenadePullOut"];
        grenadeHold = _animation["GrenadeHold"];
        grenadePullBack = _animation["GrenadePullBack"];
        grenadeToss = _animation["GrenadeToss"];

        grenadePullOut.AddMixingTransform(mixBone);
        grenadeHold.AddMixingTransform(mixBone);
        grenadePullBack.AddMixingTransform(mixBone);
        grenadeToss.AddMixingTransform(mixBone);

        grenadePullOut.layer = 3;
        grenadeHold.layer = 2;
        grenadePullBack.layer = 3;
        grenadeToss.layer = 3;

        grenadePullOut.wrapMode = WrapMode.Once;
        grenadeToss.wrapMode = WrapMode.Once;
        // ClampForever keeps the grenade drawn back for as long as the cook loop keeps it active.
        grenadePullBack.wrapMode = WrapMode.ClampForever;
        grenadePullOut.wrapMode = WrapMode.Once;

        // SyncLayer keeps the clips within each of layers 0, 2 and 1 at matching normalized time,
        // so crossfading between, say, a jog and a strafe on one layer does not jump in the cycle.
        _animation.SyncLayer(0);
        _animation.SyncLayer(2);
        _animation.SyncLayer(1);

        // Player Preferences
        int crouchPref = PlayerPrefs.GetInt("crouchToggle", 1);
        if (crouchPref == 1) shouldToggleCrouch = true; else shouldToggleCrouch = false;

        int scopePref = PlayerPrefs.GetInt("scopeToggle", 0);
        if (scopePref == 1) shouldToggleScope = true; else shouldToggleScope = false;

        int fpsPref = PlayerPrefs.GetInt("fps", 0);
        if (fpsPref == 1) firstPerson = true; else firstPerson = false;

        // Treats the body as grounded until the first Move call measures it.
        grounded = true;
    }

    /// <summary>
    /// Coroutine on every copy that turns the name label each frame to look along the camera's
    /// forward with the camera's up, so the text stays parallel to the screen rather than pointing
    /// at the camera.
    /// </summary>
    public IEnumerator Start()
    {
        while (Application.isPlaying)
        {
            textMesh.transform.LookAt(textMesh.transform.position + camTransform.rotation * Vector3.forward, camTransform.rotation * Vector3.up);
            yield return null;
        }
    }

    /// <summary>
    /// RPC run on each copy. On the owner it resets stance, applies team rules, sets the physics
    /// layer, starts DetectInput, points the camera at camTar and broadcasts name and team; on
    /// other copies it starts SyncAnimations and makes the body kinematic so only the owner's
    /// physics moves it. The team rules are then applied again on every copy.
    /// </summary>
    [RPC]
    public void Spawn()
    {
        if (photonView.isMine)
        {
            // The knife stays hidden until a pistol melee shows it.
            knife.gameObject.SetActiveRecursively(false);
            _characterStance = CharacterStance.Standing;
            _characterState = CharacterState.Jog;
            team = GameSetup.team;

            if (gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding)
            {
                // Free-for-all modes put everyone on team 0, which CheckMeleeHitbox treats as able
                // to hit any target.
                team = 0;
                GameSetup.team = 0;
                teamMode = false;
                health.ignoreFriendlyFire = false;
                if (gameRules._gameType == GameType.LastManStanding)
                    health.canRespawn = false;
            }
            else
            {
                team = GameSetup.team;
                teamMode = true;
                health.ignoreFriendlyFire = true;
            }

            // Zombies disables respawn after the block above, which may already have set it for
            // Last Man Standing.
            if (gameRules._gameType == GameType.Zombies)
                health.canRespawn = false;

            // Layer 8 for the whole hierarchy except any object named "fpshead", which
            // SetLayerRecursively puts on 23.
            SetLayerRecursively(gameObject, 8);
            StartCoroutine(DetectInput());
            ActivateCamera();
            // AllBuffered also delivers the name and team to clients that join later.
            photonView.RPC("SetPlayerInfo", PhotonTargets.AllBuffered, PhotonNetwork.playerName, team);

            myRigidbody.isKinematic = false;
            // First person is applied after the layer change above, which would otherwise
            // overwrite the mesh layer it sets.
            if (firstPerson) FirstPerson();
        }
        else
        {
            StartCoroutine(SyncAnimations());
            myRigidbody.isKinematic = true;
        }

        if (gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding)
        {
            team = 0;
            teamMode = false;
            health.ignoreFriendlyFire = false;
        }
        else
        {
            team = GameSetup.team;
            teamMode = true;
            health.ignoreFriendlyFire = true;
        }

        // Runs on every copy once the team settings are in place.
        health.EnableCharacter(true);
    }

    /// <summary>
    /// Depth-first layer assignment: an object named "fpshead" gets layer 23 and its children are
    /// not visited, so they keep their own layers.
    /// </summary>
    public void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (obj.name != "fpshead")
        {
            obj.layer = newLayer;
            foreach (Transform child in obj.transform)
            {
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }
        else
        {
            obj.layer = 23;
        }
    }

    /// <summary>
    /// Puts the body mesh and weapons on layer 23 and pulls the near clip plane in to 0.1 so
    /// geometry close to the camera is drawn.
    /// </summary>
    public void FirstPerson()
    {
        skinnedMeshRender.gameObject.layer = 23;
        playerWeapons.SetWeaponsLayers(23);
        firstPerson = true;
        cam.nearClipPlane = 0.1f;
    }
    /// <summary>
    /// Reverses FirstPerson, detaches the camera from any parent and re-enables its object.
    /// firstPerson is cleared before SwapCameraSide(1) because that method returns early in first
    /// person.
    /// </summary>
    public void ThirdPerson()
    {
        skinnedMeshRender.gameObject.layer = 8;
        playerWeapons.SetWeaponsLayers(8);
        camTransform.gameObject.active = true;
        firstPerson = false;
        SwapCameraSide(1);
        cam.nearClipPlane = 0.3f;
        camTransform.parent = null;
    }

    /// <summary>
    /// Loop for remote copies that crossfades the current animName each frame and the additiveAnim
    /// overlay while additive is set, stopping the overlay otherwise. At game over it also returns
    /// to third person and freezes the body to vertical movement only.
    /// </summary>
    public IEnumerator SyncAnimations()
    {
        //network syncing
        while (Application.isPlaying)
        {
            if (GameRules.gameOver)
            {
                if (firstPerson)
                {
                    ThirdPerson();
                }

                myRigidbody.constraints = 0;
                myRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
            }
            if (animName != string.Empty)
                _animation.CrossFade(animName);
            if (additive)
                _animation.CrossFade(additiveAnim);
            else if (additiveAnim != string.Empty)
                _animation.Stop(additiveAnim);
            yield return null;
        }
    }

    /// <summary>
    /// The nesting without braces pairs the first else with "if (firstPerson)" and the second with
    /// "if (isLocalPlayer)": the local player hides the head in first person or aims lookBone in
    /// third person, and other copies copy smoothedLookBoneRot.
    /// </summary>
    public void LateUpdate()
    {
        if (isLocalPlayer)
        if (firstPerson)
        {
            // A zero scale collapses the head so it does not block the first-person view.
            head.localScale = Vector3.zero;
        }
        else
        {
            clampedLookAngle = (lookPos - localCamPosition).normalized;
            // A zero direction, when lookPos equals the camera position, cannot feed LookRotation;
            // at game over the bone is left to the clip.
            if (clampedLookAngle == Vector3.zero || GameRules.gameOver)
                return;
            lookBone.rotation = Quaternion.LookRotation(clampedLookAngle);
        }
        else
        {
            lookBone.rotation = smoothedLookBoneRot;
        }
    }

    /// <summary>
    /// SendMessage calls a method named SendTarget on the camera object's components with camTar.
    /// </summary>
    public void ActivateCamera()
    {
        camTransform.SendMessage("SendTarget", camTar);
    }

    /// <summary>
    /// RPC that stores name and team on this component and on Health and renames the GameObject. On
    /// other clients the label shows the name in free-for-all modes, but in team modes only when
    /// the player is on the local player's team (GameSetup.team); enemies get an empty label. On
    /// the owner it asks GameSetup to broadcast AskForAllPlayers.
    /// </summary>
    [RPC]
    public void SetPlayerInfo(string newName, int newTeam)
    {
        team = newTeam;
        playerName =  newName;
        health.playerName = playerName;
        health.team = team;
        name = playerName;
        if (photonView.isMine == false)
        {
            if (gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding)
                textMesh.text = newName;
            else
            {
                if (team == GameSetup.team)
                    textMesh.text = newName;
                else
                    textMesh.text = string.Empty;
            }
        }
        else
            gameSetup.photonView.RPC("AskForAllPlayers", PhotonTargets.All, false);
    }

    /// <summary>
    /// Owner's input loop, one pass per frame. While dead, at game over or picking a team, the
    /// inner loop freezes horizontal movement, clears movement and use input, resets the field of
    /// view to 60, leaves first person at game over and drops a toggled scope. Otherwise it samples
    /// every input, updates the idle timers and calls either IdleAnimations or Decide.
    /// </summary>
    public IEnumerator DetectInput()
    {
        while (Application.isPlaying)
        {
            while (health.dead || GameRules.gameOver || playerGUI.pickTeam)
            {
                // The scoreboard button is still read while waiting so the scoreboard can be
                // opened when dead.
                sb = Input.GetButton("Scoreboard");
                IdleAnimations();

                myRigidbody.constraints = 0;
                myRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;

                h = 0;
                v = 0;
                f = false;
                playerCamera.LerpFOV(60);
                if (GameRules.gameOver)
                    if (firstPerson)
                        ThirdPerson();

                // Only toggle mode needs this: in hold mode the hasAmmo scope block in Decide
                // already fades out when dead.
                if (shouldToggleScope && playerWeapons.scoped)
                {
                    BreakScope();
                    FadeFromScope();
                }
                yield return null;
            }

            myRigidbody.constraints = 0;
            // Back in play only X and Z rotation stay frozen, so the body can move freely and
            // Rotate can set its yaw.
            myRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

            x = Input.GetButtonDown("CameraMode");
            oneD = Input.GetButtonDown("One");
            twoD = Input.GetButtonDown("Two");
            threeD = Input.GetButtonDown("Three");
            r = Input.GetButtonDown("Reload");
            e = Input.GetButtonDown("SwapRight");
            q = Input.GetButtonDown("SwapLeft");
            c = Input.GetButtonDown("Crouch");
            l = Input.GetAxis("Sprint");
            h = Input.GetAxis("Horizontal");
            v = Input.GetAxis("Vertical");
            s = Input.GetButtonDown("Jump");
            f = Input.GetButton("Use");
            fd = Input.GetButtonDown("Use");
            mx = Input.GetAxis("Mouse X");
            my = Input.GetAxis("Mouse Y");
            ms = Input.GetAxis("Mouse ScrollWheel");
            m1 = Input.GetButton("Fire1");
            m1D = Input.GetButtonDown("Fire1");
            m1U = Input.GetButtonUp("Fire1");
            m2 = Input.GetButton("Fire2");
            m2D = Input.GetButtonDown("Fire2");
            m2U = Input.GetButtonUp("Fire2");
            melee = Input.GetButtonDown("Melee");
            o = Input.GetButtonDown("Pause");
            expandChat = Input.GetButton("ExpandChat");
            sb = Input.GetButton("Scoreboard");
            esc = Input.GetButtonDown("Esc");

            // Escape frees the cursor; Fire and the throw branches lock it again.
            if (esc)
            {
                Screen.showCursor = true;
                Screen.lockCursor = false;
            }

            // Any held key, any mouse motion or carrying the flag resets the idle timer; a key
            // pressed on this frame resets it before the check below, so Decide runs on that same
            // frame.
            if (!Input.anyKey && mx == 0 && my == 0 && !hasFlag)
            {
                idleTime += Time.deltaTime;
                idleSprintTime = 0;
            }

            else
                idleTime = 0;

            if (idleTime > 5) IdleAnimations(); else Decide();

            // In the idle branch this counter was just set to zero, so while idle it holds one
            // frame's time; only active play without sprinting lets it reach 10 seconds.
            idleSprintTime += Time.deltaTime;
            if (idleSprintTime > 10f)
                playerHud.sprintHelper = true;

            else if (playerHud.sprintHelper)
                playerHud.sprintHelper = false;         

            yield return null;
        }
    }

    /// <summary>
    /// Per-frame owner logic. Order matters: Animations runs first with the stance and state left
    /// by the previous frame, then Move and Rotate, then the sprint decision that sets state for
    /// the next frame, then weapon handling by weaponType. The scope fades, camera side swaps and
    /// melee at the end run whether the player is dead or not, but only when canFire is set.
    /// </summary>
    public void Decide()
    {

        // moveDir is last frame's input. Straight forward (0,0,1) has magnitude exactly 1 and gets
        // air-style drag, while smoothed axis values below 1 get drag 10; in the other case drag
        // grows with speed, so 8 units per second gives 0.8.
        if (grounded && moveDir.magnitude < 1f)
        {
            // Drag when grounded       
            myRigidbody.drag = 10f;
        }
        else
        {
            // No drag when in the air
            myRigidbody.drag = 0.1f * myRigidbody.velocity.magnitude;
        }

        localCamPosition = camTransform.position;
        thisDeltaTime = Time.deltaTime;
        // Opens the options screen only when it is not already open.
        if (o && !playerGUI.options)
        {
            playerGUI.Options();
        }

        if (canFire)
        {
            // Runs before the sprint decision below, so forward locomotion uses the Run or Jog
            // state chosen on the previous frame.
            Animations();

            if (!health.dead)
            {

                if (x)
                    if (firstPerson) ThirdPerson(); else FirstPerson();
                Move();
                Rotate();

                // Sprint needs the sprint axis, forward-only input and no reload, jump, fire
                // buttons or flag. A crouched player is stood up by Crouch instead on that frame,
                // and a supply box never sprints; third person narrows the field of view to 45.
                if (l != 0 && h == 0 && v > 0 && !reloading && !jumping && !m1 && !m2 && !hasFlag)
                {
                    if (_characterStance == CharacterStance.Crouched) Crouch();
                    else if (playerWeapons.weaponType != WeaponType.SupplyBox)
                    {
                        if (!sprinting)
                            StartSprint();
                        _characterStance = CharacterStance.Standing;
                        _characterState = CharacterState.Run;
                        if (!firstPerson)
                        playerCamera.LerpFOV(45);
                        idleSprintTime = 0;
                    }
                }
                else if (_characterStance == CharacterStance.Standing)
                {
                    if (sprinting)
                        StopSprint();
                    _characterStance = CharacterStance.Standing;
                    _characterState = CharacterState.Jog;
                }
                else if (_characterStance == CharacterStance.Crouched)
                {
                    if (sprinting)
                        StopSprint();
                    _characterStance = CharacterStance.Crouched;
                    _characterState = CharacterState.Jog;
                }                

                if (fd) UseCast();
                if (r) playerWeapons.Reload();
                if (c) Crouch();

                if (!health.dead)
                {
                    if (ms != 0)
                    {
                        playerWeapons.ScrollSelection(ms);
                        firing = false;
                    }

                    // Only the first number key pressed this frame is handled, and selecting the
                    // slot already in use is skipped.
                    if (oneD && playerWeapons.selectedWeapon != 0)
                        playerWeapons.SelectWeapon(0, 1);
                    else if (twoD && playerWeapons.selectedWeapon != 1)
                        playerWeapons.SelectWeapon(1, 1);
                    else if (threeD && playerWeapons.selectedWeapon != 2)
                        playerWeapons.SelectWeapon(2, 1);

                }

                // Rifle handling in order: a right-button release flips the scope toggle;
                // sprinting removes the overlay; a reload not yet started plays the matching
                // reload clip once; otherwise the fire and aim buttons choose overlay and field of
                // view; toggle mode then overrides the overlay and field of view when toggled in.
                if (playerWeapons.weaponType == WeaponType.Rifle)
                {
                    if (m2U && shouldToggleScope)
                    {
                        scopeToggle = !scopeToggle;
                    }

                    if (sprinting)
                        additive = false;
                    else
                    {
                        if (reloading && !startedReload)
                        {
                            startedReload = true;
                            BreakScope();
                            // Clip reloads use ReloadRifle and shell reloads ReloadShotgun; other
                            // reload modes get no clip here.
                            if (playerWeapons.reloadMode == ReloadMode.Clip)
                                _animation.CrossFade("ReloadRifle");
                            else if (playerWeapons.reloadMode == ReloadMode.Shell)
                                _animation.CrossFade("ReloadShotgun");
                            if (!scopeToggle)
                                playerCamera.LerpFOV(60);
                        }
                        else
                        {
                            // The firing overlay needs ammo, but Fire is called either way.
                            // Crouched rifle variants all use CrouchAim.
                            if (m1 && !m2)
                            {
                                if (playerWeapons.hasAmmo)
                                {
                                    additive = true;
                                    additiveAnim = "StandingShoot";
                                    if (_characterStance == CharacterStance.Crouched)
                                        additiveAnim = "CrouchAim";
                                }
                                if (m1)
                                    Fire(0);
                                if (!scopeToggle)
                                    playerCamera.LerpFOV(60);
                            }
                            else if (m2 && !m1 && !reloading)
                            {
                                additive = true;
                                additiveAnim = "StandingAim";
                                if (_characterStance == CharacterStance.Crouched)
                                    additiveAnim = "CrouchAim";
                                // In hold mode aiming zooms to the weapon's scopePower; in toggle
                                // mode the block further down handles the zoom.
                                if (!shouldToggleScope)
                                    playerCamera.LerpFOV(playerWeapons.scopePower);
                            }
                            else if (m1 && m2 && !reloading)
                            {
                                if (playerWeapons.hasAmmo)
                                {
                                    additive = true;
                                    additiveAnim = "StandingAimShoot";
                                    if (_characterStance == CharacterStance.Crouched)
                                        additiveAnim = "CrouchAim";
                                }
                                if (m1)
                                    Fire(0);
                                if (!shouldToggleScope)
                                    playerCamera.LerpFOV(playerWeapons.scopePower);
                            }
                            else
                            {
                                additive = true;
                                additiveAnim = "StandingMix";
                                if (_characterStance == CharacterStance.Crouched)
                                    additiveAnim = "CrouchMix";
                                if (!scopeToggle)
                                    playerCamera.LerpFOV(60);
                            }
                        }
                    }

                    // Runs after the branches above, so a toggled scope replaces whatever overlay
                    // and field of view they picked.
                    if (scopeToggle && shouldToggleScope)
                    {
                        if (!m1)
                        {
                            additive = true;
                            additiveAnim = "StandingAim";
                            if (_characterStance == CharacterStance.Crouched)
                                additiveAnim = "CrouchAim";
                        }
                        else if (m1)
                        {
                            additive = true;
                            additiveAnim = "StandingAimShoot";
                            if (_characterStance == CharacterStance.Crouched)
                                additiveAnim = "CrouchAim";
                        }
                        playerCamera.LerpFOV(playerWeapons.scopePower);
                    }
                }
                else if (playerWeapons.weaponType == WeaponType.Pistol)
                {
                    if (m2U && shouldToggleScope)
                    {
                        scopeToggle = !scopeToggle;
                    }

                    if (sprinting)
                        additive = false;
                    else
                    {
                        if (reloading && !startedReload)
                        {
                            startedReload = true;
                            BreakScope();
                            _animation.CrossFade("ReloadPistol");

                            if (!scopeToggle)
                                playerCamera.LerpFOV(60);
                        }
                        else
                        {
                            if (m1 && !m2)
                            {
                                if (playerWeapons.hasAmmo)
                                {
                                    additive = true;
                                    additiveAnim = "StandingShootPistol";
                                    if (_characterStance == CharacterStance.Crouched)
                                        additiveAnim = "CrouchShootPistol";
                                }
                                if (m1)
                                    Fire(0);
                                if (!scopeToggle)
                                    playerCamera.LerpFOV(60);
                            }
                            else if (m2 && !m1)
                            {
                                additive = true;
                                additiveAnim = "StandingAimPistol";
                                if (_characterStance == CharacterStance.Crouched)
                                    additiveAnim = "CrouchAimPistol";
                                if (!shouldToggleScope)
                                    playerCamera.LerpFOV(playerWeapons.scopePower);
                            }
                            else if (m1 && m2)
                            {
                                if (playerWeapons.hasAmmo)
                                {
                                    additive = true;
                                    additiveAnim = "StandingAimShootPistol";
                                    if (_characterStance == CharacterStance.Crouched)
                                        additiveAnim = "CrouchAimShootPistol";
                                }
                                if (m1)
                                    Fire(0);
                                if (!shouldToggleScope)
                                    playerCamera.LerpFOV(playerWeapons.scopePower);
                            }
                            else
                            {
                                additive = true;
                                additiveAnim = "StandingPistolMix";
                                if (_characterStance == CharacterStance.Crouched)
                                    additiveAnim = "CrouchPistolMix";
                                if (!scopeToggle)
                                    playerCamera.LerpFOV(60.0f);
                            }
                        }
                    }

                    if (scopeToggle && shouldToggleScope)
                    {
                        if (!m1)
                        {
                            additive = true;
                            additiveAnim = "StandingAimPistol";
                            if (_characterStance == CharacterStance.Crouched)
                                additiveAnim = "CrouchAimPistol";
                        }
                        else if (m1)
                        {
                            additive = true;
                            additiveAnim = "StandingAimShootPistol";
                            if (_characterStance == CharacterStance.Crouched)
                                additiveAnim = "CrouchAimShootPistol";
                        }
                        playerCamera.LerpFOV(playerWeapons.scopePower);
                    }
                }
                else if (playerWeapons.weaponType == WeaponType.Grenade)
                {
                        playerCamera.LerpFOV(60.0f);
                        if (sprinting)
                            additive = false;
                        else
                        {
                            if (reloading)
                            {
                                additive = true;
                                additiveAnim = "GrenadePullOut";
                            }
                            else if (m1D && !cooking && playerWeapons.hasAmmo)
                            {
                                StartCoroutine(StartGrenadeCook());
                            }
                            else
                            {
                                additive = true;
                                additiveAnim = "GrenadeHold";
                            }
                        }
                }
                else if (playerWeapons.weaponType == WeaponType.Shield)
                {
                    if (m1 && !m2 && !playerGUI.weaponSelect)
                    {
                        Screen.showCursor = false;
                        Screen.lockCursor = true;
                    }
                    else if (m1 && m2 && !playerGUI.weaponSelect)
                    {
                        Screen.showCursor = false;
                        Screen.lockCursor = true;
                    }
                    else
                    {
                        additive = true;
                        additiveAnim = "StandingShieldMix";
                        if (_characterStance == CharacterStance.Crouched)
                            additiveAnim = "CrouchShieldMix";
                    }
                    playerCamera.LerpFOV(60);
                }
                else if (playerWeapons.weaponType == WeaponType.SupplyBox)
                {
                    if (m1 && !m2 && !playerGUI.weaponSelect)
                    {
                        Screen.showCursor = false;
                        Screen.lockCursor = true;
                        _animation.Play("SupplyBoxToss");
                        Fire(0);
                    }
                    else
                    {
                        additive = true;
                        additiveAnim = "SupplyBoxHold";
                    }
                }
                else if (playerWeapons.weaponType == WeaponType.Claymore)
                {
                    if (m1 && !m2 && !playerGUI.weaponSelect)
                    {
                        Screen.showCursor = false;
                        Screen.lockCursor = true;
                        _animation.Play("ClaymoreToss");
                        Fire(0);
                    } 
                    else
                    {
                        additive = true;
                        additiveAnim = "ClaymoreHold";
                    }
                }
            }

            // Scope fades apply only with ammo. Hold mode fades in while the right button is held
            // on a scoped weapon and out when it is released, the weapon has no scope, the player
            // is dead or reloading; toggle mode uses scopeToggle in place of the button.
            // FadeToScope sets scoped at once, so it is not started twice.
            if (playerWeapons.hasAmmo)
            {
                if (!shouldToggleScope)
                {
                    if (m2 && playerWeapons.scopedWeapon && !playerWeapons.scoped && !reloading)
                        StartCoroutine(FadeToScope());
                    else if (playerWeapons.scoped && (!m2 || !playerWeapons.scopedWeapon || health.dead || reloading))
                        FadeFromScope();
                }
                else if (scopeToggle && playerWeapons.scopedWeapon && !playerWeapons.scoped && !reloading)
                    StartCoroutine(FadeToScope());
                else if (playerWeapons.scoped && (!scopeToggle || !playerWeapons.scopedWeapon || health.dead || reloading))
                    FadeFromScope();
            }

            // Shoulder swaps are blocked while scoped.
            if (!playerWeapons.scoped)
            {
                if (e) SwapCameraSide(1);
                else if (q) SwapCameraSide(0);
            }

            // Sent to all clients so every copy plays the swing; only the owner's copy checks for
            // a hit.
            if (melee)
                photonView.RPC("MeleeAttack", PhotonTargets.All);
        }
    }

    /// <summary>
    /// In toggle mode starting a sprint also drops the toggled scope.
    /// </summary>
    public void StartSprint()
    {
        sprinting = true;
        if (shouldToggleScope)
            BreakScope();
    }

    public void StopSprint()
    {
        sprinting = false;
    }

    /// <summary>
    /// Refuses while the selected weapon reloads, a cook runs or firing is set. Otherwise it keeps
    /// the pull-back overlay while the left button, refreshed by DetectInput each frame, stays
    /// held, for at most 3 seconds, then throws. A cook started at time 10 and released at 12.5
    /// calls Fire(10); held past 13 it throws on its own.
    /// </summary>
    public IEnumerator StartGrenadeCook()
    {
        if (playerWeapons.weapons[playerWeapons.selectedWeapon].reloading || cooking || firing)
            yield break;
        cooking = true;
        float startCookTime = Time.time;
        playerWeapons.PlayCookSound();
        while (m1)
        {
            additive = true;
            additiveAnim = "GrenadePullBack";
            playerCamera.LerpFOV(60.0f);
            if (Time.time - startCookTime >= 3)
                break;
            yield return null;
        }
        GrenadeToss(startCookTime);
    }

    /// <summary>
    /// Casts from the screen centre up to 2 units beyond the camera distance and, if the first hit
    /// carries a PlayerPickup, hands it this player, the weapons and the hit.
    /// </summary>
    public void UseCast()
    {
        Ray ray = cam.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, playerCamera.distance - 0.1f));
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, playerCamera.distance + 2, layerMask))
        {
            PlayerPickup aPickup = (PlayerPickup)hit.transform.GetComponent(typeof(PlayerPickup));
            if (aPickup)
                aPickup.PlayerUse(this, playerWeapons, hit);
        }
    }

    /// <summary>
    /// Ends a cook: shows the throw overlay, clears cooking so a new cook can start, and passes the
    /// cook start time to Fire.
    /// </summary>
    public void GrenadeToss(float startCookTime)
    {
        additive = true;
        additiveAnim = "GrenadeToss";
        playerCamera.LerpFOV(60.0f);
        cooking = false;
        Fire(startCookTime);
    }

    /// <summary>
    /// Marks the weapon scoped and lowers scopeMod at once, then darkens the screen; the scope
    /// overlay appears only when BlackFade reaches full black.
    /// </summary>
    public IEnumerator FadeToScope()
    {
        playerCamera.scopeMod = 0.1f;
        playerWeapons.scoped = true;
        yield return StartCoroutine(BlackFade(1));
    }

    /// <summary>
    /// Lays out the scope as pixel insets around the screen centre: a 512 by 512 image plus side
    /// panels (SideDif wide) and top and bottom panels (UpDif high), with negative sizes growing
    /// left and down. At 1280 by 720, SideDif is (1280 - 512) / 2 + 5 = 389 and UpDif is 109.
    /// Showing it also clears the fade so the overlay is visible at once; the normal crosshair is
    /// shown exactly when the scope is not.
    /// </summary>
    public void Scope(bool b)
    {
        if (b)
        {
            int SideDif = (Screen.width - 512) / 2 + 5;
            int UpDif = (Screen.height - 512) / 2 + 5;
            scopeCrosshairTex.pixelInset = new Rect(-256, -256, 512, 512);
            scopeRight.pixelInset = new Rect(256, -256, SideDif, 512);
            scopeLeft.pixelInset = new Rect(-256, -256, -SideDif, 512);
            scopeTop.pixelInset = new Rect(-Screen.width / 2, 256, Screen.width, UpDif);
            scopeBottom.pixelInset = new Rect(-Screen.width / 2, -256, Screen.width, -UpDif);
            Color fadeColor = fadeTex.color;
            fadeColor.a = 0;
            fadeTex.color = fadeColor;
        }
        scopeCrosshairTex.enabled = b;
        scopeRight.enabled = b;
        scopeLeft.enabled = b;
        scopeTop.enabled = b;
        scopeBottom.enabled = b;
        crosshairTex.enabled = !b;
    }

    /// <summary>
    /// Clears scoped and resets scopeMod at once, then fades from full black back to clear; the
    /// scope overlay stays up until that fade ends.
    /// </summary>
    public void FadeFromScope()
    {
        playerCamera.scopeMod = 1f;
        playerWeapons.scoped = false;
        StartCoroutine(BlackFade(-1));
    }

    /// <summary>
    /// Waits for any running fade, covers the screen with a 5-pixel margin and sets the starting
    /// alpha (0 fading in, 1 fading out). Each frame alpha moves by 5 times the frame time, about
    /// 0.083 per frame at 60 fps, so a full fade takes about 12 frames. A fade-in stops early if
    /// the scope input is released; a finished fade-in shows the scope, a finished fade-out hides
    /// it.
    /// </summary>
    public IEnumerator BlackFade(int fadeDir)
    {
        while (fading)
            yield return null;
        fading = true;
        fadeTex.pixelInset = new Rect(-Screen.width / 2 - 5, -Screen.height / 2 - 5, Screen.width + 5, Screen.height + 5);
        if (fadeDir == 1)
        {
            Color fadeColor = fadeTex.color;
            fadeColor.a = 0;
            fadeTex.color = fadeColor;
        }
        if (fadeDir == -1)
        {
            Color fadeColor = fadeTex.color;
            fadeColor.a = 1;
            fadeTex.color = fadeColor;
        }
        while (fading)
        {
            if (!shouldToggleScope)
            {
                if (!m2 && fadeDir == 1)
                {
                    fading = false;
                    yield break;
                }
            }

            else if (!scopeToggle && fadeDir == 1)
            {
                fading = false;
                yield break;
            }

            float fade = fadeTex.color.a + fadeDir * (Time.deltaTime * 5);
            Color fadeColor = fadeTex.color;
            fadeColor.a = fade;
            fadeTex.color = fadeColor;
            if (fadeDir == 1)
            {
                if (fadeTex.color.a > 0.99)
                {
                    Color fadeColor1 = fadeTex.color;
                    fadeColor1.a = 1;
                    fadeTex.color = fadeColor1;
                    fading = false;
                    Scope(true);
                    yield break;
                }
            }
            else if (fadeDir == -1)
                if (fadeTex.color.a < 0.01)
                {
                    Color fadeColor1 = fadeTex.color;
                    fadeColor1.a = 0;
                    fadeTex.color = fadeColor1;
                    fading = false;
                    Scope(false);
                    yield break;
                }
            yield return null;
        }
    }

    public void SwapCameraSide(int side)
    {
        // No swap while the camera target touches a wall or in first person; side 0 moves left to
        // -0.65, side 1 right to 0.65, and any other value only updates targetSide.
        if (playerCamera.hitTargetWall || firstPerson)
            return;
        if (side == 0)
            StartCoroutine(LerpToPosX(camTar, -0.65f, 5));
        else if (side == 1)
            StartCoroutine(LerpToPosX(camTar, 0.65f, 5));
        playerCamera.targetSide = side;
    }
    /// <summary>
    /// Moves obj's local X toward xL by the fraction frame time times lerpSpeed each frame: at 60
    /// fps and speed 5 it covers 1/12 of the remaining gap, so going from 0 to 0.65 takes about 30
    /// frames to get within 0.05. A later call writes a new xl, which makes this loop break. A
    /// target of 0 does not raise xLerping, so that call moves nothing unless another lerp left the
    /// flag raised.
    /// </summary>
    public IEnumerator LerpToPosX(Transform obj, float xL, float lerpSpeed)
    {
        xl = xL;
        if (xL != 0)
            xLerping = true;
        while (xLerping)
        {
            if (xl != xL)
                break;
            if (xLerping)
            {
                // Touching a wall ends the lerp after this frame's step.
                if (playerCamera.hitTargetWall) xLerping = false;
                obj.localPosition = new Vector3(Mathf.Lerp(obj.localPosition.x, xl, Time.deltaTime * lerpSpeed), obj.localPosition.y, obj.localPosition.z);
                if (Mathf.Abs(obj.localPosition.x - xL) < 0.05f)
                {
                    xLerping = false;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same scheme as LerpToPosX on local Y, used for crouch and stand heights, with no wall check.
    /// </summary>
    public IEnumerator LerpToPosY(Transform obj, float yL, float lerpSpeed)
    {
        yl = yL;
        if (yL != 0)
            yLerping = true;
        while (yLerping)
        {
            if (yl != yL)
                break;
            if (yLerping)
            {
                obj.localPosition = new Vector3(obj.localPosition.x, Mathf.Lerp(obj.localPosition.y, yl, Time.deltaTime * lerpSpeed), obj.localPosition.z);
                if (Mathf.Abs(obj.localPosition.y - yL) < 0.05f)
                    yLerping = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Toggles stance, refusing to crouch while sprinting. The capsule keeps its bottom at the same
    /// local height: 0.75 - 1.55 / 2 and 1.15 - 2.35 / 2 both give -0.025, so the feet stay in
    /// place while the top moves; camTar is lerped to 1.5 or 2.2 to match.
    /// </summary>
    public void Crouch()
    {
        //Crouch down
        if (sprinting && _characterStance != CharacterStance.Crouched)
            return;
        if (_characterStance == CharacterStance.Standing)
        {
            StartCoroutine(LerpToPosY(camTar, 1.5f, 4));
            CapsuleCollider capsule = (CapsuleCollider)collider;
            Vector3 center = capsule.center;
            center.y = 0.75f;
            capsule.center = center;
            capsule.height = 1.55f;
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
        }
        //Stand up
        else if (_characterStance == CharacterStance.Crouched)
        {
            StartCoroutine(LerpToPosY(camTar, 2.2f, 4));
            CapsuleCollider capsule = (CapsuleCollider)collider;
            Vector3 center = capsule.center;
            center.y = 1.15f;
            capsule.center = center;
            capsule.height = 2.35f;
            _characterStance = CharacterStance.Standing;
            _characterState = CharacterState.Jog;
        }
    }

    /// <summary>
    /// A running melee swing blocks firing. Otherwise the cursor is locked unless chat is expanded,
    /// the scoreboard is held or weapon selection is open, and PlayerWeapons receives the cook
    /// start time (0 from normal fire).
    /// </summary>
    public void Fire(float startCookTime)
    {
        if (meleeing)
        {
            firing = false;
        }
        else
        {
            if (!expandChat && !sb && !playerGUI.weaponSelect)
            {
                Screen.showCursor = false;
                Screen.lockCursor = true;
            }

            playerWeapons.Fire(startCookTime);
        }
    }

    /// <summary>
    /// Casts up to 500 units from the screen centre through layerMask; on a hit it also runs
    /// HoverCast on the same ray and returns the hit, otherwise a default hit whose collider is
    /// null and point is zero. Move, CheckMeleeHitbox and hover highlighting all go through here.
    /// </summary>
    public RaycastHit CenterCast()
    {
        Ray rayAtDistance = cam.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, playerCamera.distance - 0.1f));
        RaycastHit hit = new RaycastHit(); 
        if (Physics.Raycast(rayAtDistance, out hit, 500, layerMask))
        {
            HoverCast(rayAtDistance);
            return hit;
        }
        return new RaycastHit();
    }

    /// <summary>
    /// Always returns a default hit; its effect is the hover state. Within the camera distance plus
    /// 4 on the pickup mask, a pickup already hovered only updates its screen position, while a new
    /// one makes the previous pickup exit and the new one enter with this team. Each collider on
    /// that mask must carry a PlayerPickup, since the component is dereferenced directly. On a miss
    /// lastUseHit is kept, so HoverExit runs again each frame the ray misses.
    /// </summary>
    public RaycastHit HoverCast(Ray ray)
    {
        if (playerGUI.pickTeam || playerGUI.weaponSelect)
            return new RaycastHit();
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, playerCamera.distance + 4, pickupLayermask))
        {
            if (((PlayerPickup)hit.collider.GetComponent(typeof(PlayerPickup))).hover && lastUseHit != null)
                lastUseHit.UpdateScreenPosition();
            else
            {
                if (lastUseHit)
                {
                    lastUseHit.hover = false;
                    lastUseHit.HoverExit();
                }

                lastUseHit = (PlayerPickup)hit.collider.GetComponent(typeof(PlayerPickup));
                lastUseHit.hover = true;
                lastUseHit.HoverOver(team);
            }
        }
        else
        {
            if (lastUseHit)
            {
                lastUseHit.hover = false;
                lastUseHit.HoverExit();
            }
        }
        return new RaycastHit();
    }

    /// <summary>
    /// Faces the camera's forward, then drops pitch and roll so the body only turns about Y.
    /// </summary>
    public void Rotate()
    {
        myTransform.rotation = Quaternion.LookRotation(camTransform.forward);
        myTransform.eulerAngles = new Vector3(0, myTransform.eulerAngles.y, 0);
    }

    /// <summary>
    /// Grounded movement: input is turned into a camera-relative unit direction and scaled to a
    /// target speed (run speed times l + 0.8, so 10 times 1.8 = 18 at full sprint; jog 10; crouched
    /// 5). The horizontal change toward it is clamped per axis, the vertical part is replaced by a
    /// small gravity step, and the result is applied as a velocity change only if CanMoveForward
    /// allows. A jump press starts the jump locally and on other clients. Airborne without a jump
    /// sends JumpFall; airborne during a jump gets a small air-control force.
    /// </summary>
    public void Move()
    {
        lookPos = CenterCast().point;
        // DistToGround returns 0 or 1000, so the 1.4 threshold amounts to "any overlap below the
        // feet" while not jumping.
        if (DistToGround() < 1.4f && !jumping)
            grounded = true;
        else
            grounded = false;           
        if (grounded)
        {
            moveDir = new Vector3(h, 0, v);

            // Calculate how fast we should be moving
            Vector3 targetVelocity = moveDir;
            // The camera direction still carries pitch when normalized, so looking down shortens
            // the horizontal part; the vertical part is discarded later.
            targetVelocity = camTransform.TransformDirection(targetVelocity).normalized;
            if (playerGUI.typing)
            {
                // While typing in chat the horizontal target is zero, so the clamped change below
                // brakes the body.
                targetVelocity.x = targetVelocity.z = 0;
            }

            // Apply a force that attempts to reach our target velocity
            if (_characterStance == CharacterStance.Standing)
            {
                if (_characterState == CharacterState.Run)
                {
                    targetVelocity *= speed * (l + 0.8f);
                }
                else if (_characterState == CharacterState.Jog)
                {
                    targetVelocity *= speed;
                }
            }
            else if (_characterStance == CharacterStance.Crouched)
            {
                targetVelocity *= 0.5f * speed;
            }
            else
                targetVelocity *= speed;

            // Turning in place with no movement input plays the turn clip for the current stance
            // and mouse direction.
            if (moveDir == Vector3.zero && mx != 0)
            {
                if (mx > 0)
                    if (_characterStance == CharacterStance.Standing)
                        _animation.CrossFade("RightTurn");
                    else
                        _animation.CrossFade("CrouchTurnRight");
                else if (mx < 0)
                    if (_characterStance == CharacterStance.Standing)
                        _animation.CrossFade("LeftTurn");
                    else
                        _animation.CrossFade("CrouchTurnLeft");
            }
            Vector3 velocity = myRigidbody.velocity;
            Vector3 velocityChange = (targetVelocity - velocity);
            velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
            velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
            // With gravity 10 and a frame of 0.016 seconds this subtracts 0.16 from vertical speed
            // per grounded frame.
            velocityChange.y = -gravity * thisDeltaTime;
            if (CanMoveForward())
                myRigidbody.AddForce(velocityChange, ForceMode.VelocityChange);

            // Jump
            if (grounded && canJump && s && !hasFlag)
            {
                // StartJump refuses while crouched (it stands up instead), so the RPC and upward
                // velocity only follow an accepted jump; 6.5 replaces vertical speed and keeps
                // horizontal speed.
                if (StartJump(false))
                {
                    photonView.RPC("StartJump", PhotonTargets.Others, false);
                    myRigidbody.velocity = new Vector3(velocity.x, 6.5f, velocity.z);
                }
            }
        }
        // Air control         
        else if (!jumping)
            photonView.RPC("JumpFall", PhotonTargets.All, 0f, false);
        else if (!grounded)
        {
            // airDir has length 1 or 0, so the clamp always gives 0.15 and the force is 450 times
            // 0.15 = 67.5 in the body's local space.
            Vector3 airDir = new Vector3(h, 0, v);
            airDir = airDir.normalized;
            myRigidbody.AddRelativeForce(airDir * (450 * Mathf.Clamp(airDir.magnitude / 1000, 0.15f, 1f)));
        }
    }

    /// <summary>
    /// Casts 0.5 units forward from the head through layerMask; on a hit it pushes the body away
    /// from the hit point with a velocity change of 5 and returns false so Move skips its own force
    /// on that frame. The debug line is drawn every call.
    /// </summary>
    public bool CanMoveForward()
    {
        RaycastHit hit = new RaycastHit();
        Debug.DrawLine(head.position, head.position + (myTransform.forward * 0.5f), Color.red);
        if (Physics.Linecast(head.position, head.position + (myTransform.forward * 0.5f), out hit, layerMask))
        {

            myRigidbody.AddForce((transform.position - hit.point).normalized * 5, ForceMode.VelocityChange);
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// RPC coroutine run on every client. It ignores calls while a swing runs and waits one frame
    /// before marking the swing. A rifle plays MeleeRifle, and the owner checks for a hit when the
    /// clip ends. A pistol swaps the weapon for the knife and picks one of two swings with even
    /// odds; the owner checks for a hit at swing start and, on a hit, plays the hit sound after the
    /// swing's real duration, then everyone waits 0.4 seconds before restoring the weapon. Any
    /// other weapon does nothing.
    /// </summary>
    [RPC]
    public IEnumerator MeleeAttack()
    {
        if (meleeing)
            yield break;
        yield return null;
        meleeing = true;
        if (playerWeapons.weaponType == WeaponType.Rifle)
        {
            _animation.Play("MeleeRifle");
            if (photonView.isMine)
            {
                yield return new WaitForSeconds(_animation["MeleeRifle"].length);
                if (CheckMeleeHitbox())
                    PlayMeleeSound(meleeHit);
            }
        }

        else if (playerWeapons.weaponType == WeaponType.Pistol)
        {
            knife.gameObject.SetActiveRecursively(true);
            playerWeapons.DisableActiveWeapon();
            float rnd = Random.value;
            if (rnd >= 0.5f)
            {
                knife.transform.Find("Mesh").localPosition = new Vector3(-0.1414571f, 0.03057327f, 0.03109325f);
                knife.transform.Find("Mesh").localEulerAngles = new Vector3(278.749f, 113.3336f, 157.4748f);
                // The chained assignment sets local rotation to zero and then local position to
                // that same zero vector.
                knife.transform.localPosition = knife.transform.localEulerAngles = Vector3.zero;
                _animation["MeleeKnife05"].speed = 1.45f;
                _animation.Play("MeleeKnife05");
                PlayMeleeSound(knifeSlash);
                if (photonView.isMine)
                {
                    if (CheckMeleeHitbox())
                    {
                        // MeleeKnife05 plays at speed 1.45, so its real duration is the clip
                        // length divided by 1.45.
                        yield return new WaitForSeconds(_animation["MeleeKnife05"].length / 1.45f);
                        PlayMeleeSound(knifeHit);
                    }
                }
            }
            else
            {
                knife.transform.Find("Mesh").localPosition = new Vector3(-0.12101f, 0.03456f, -0.03746f);
                knife.transform.Find("Mesh").localEulerAngles = new Vector3(313.182f, 90.00452f, 3.944446f);
                knife.transform.localPosition = knife.transform.localEulerAngles = Vector3.zero;
                _animation["MeleeKnife04"].speed = 1.8f;
                _animation.Play("MeleeKnife04");
                if (photonView.isMine)
                {
                    if (CheckMeleeHitbox())
                    {
                        yield return new WaitForSeconds(_animation["MeleeKnife04"].length / 1.8f);
                        PlayMeleeSound(knifeHit);
                    }
                }
            }
            yield return new WaitForSeconds(0.4f);
            playerWeapons.EnableActiveWeapon();
            knife.gameObject.SetActiveRecursively(false);
        }
        else
            meleeing = false;

        meleeing = false;

    }

    /// <summary>
    /// Plays a clip at the player's position on a temporary object with a 1 to 5 unit range and
    /// destroys that object after the clip's length; clips of zero length are skipped. The local
    /// named gameObject hides the component's own gameObject property within this method.
    /// </summary>
    public void PlayMeleeSound(AudioClip aSound)
    {
        if (aSound.length <= 0)
            return;
        GameObject gameObject = new GameObject("One shot audio");
        gameObject.transform.position = myTransform.position;
        AudioSource aSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        aSource.clip = aSound;
        aSource.volume = 1f;
        aSource.minDistance = 1f;
        aSource.maxDistance = 5f;
        aSource.Play();
        Destroy(gameObject, aSound.length);
    }

    /// <summary>
    /// Uses the centre cast, so hover state also updates. A hit closer than 2.75 units whose root
    /// carries Health counts as a hit; damage 70 and networked blood are applied only when the
    /// attacker is on team 0 or on another team. A teammate still returns true, so the hit sound
    /// plays without damage.
    /// </summary>
    public bool CheckMeleeHitbox()
    {
        RaycastHit hit = CenterCast();
        if (hit.collider != null && Vector3.Distance(myTransform.position, hit.point) < 2.75f)
        {
            Health targetHealth = (Health)hit.collider.transform.root.GetComponent(typeof(Health));
            if (targetHealth)
            {
                if (health.team == 0 || health.team != targetHealth.team)
                {
                    PhotonNetwork.Instantiate("particle_blood_1", hit.point, Quaternion.identity, 0);
                    targetHealth.ApplyDamage(70, myTransform, playerName, 5, false);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// RPC also called directly by Move, whose return value decides whether to send it to others.
    /// When crouched it stands up and returns false, so jumping from a crouch takes two presses.
    /// Otherwise it marks the jump, the owner stops sprinting, and the falling phase is scheduled
    /// at 60% of the JumpUpStart length, not adjusted for the 1.2 speed set in Awake: a 1-second
    /// clip gives 0.6 seconds, whichever start clip plays.
    /// </summary>
    [RPC]
    public bool StartJump(bool wasSprinting)
    {
        if (_characterStance == CharacterStance.Crouched)
        {
            Crouch();
            return false;
        }
        jumping = true;
        grounded = false;
        if(isLocalPlayer)
            StopSprint();
        if (wasSprinting)
            _animation.Play("RunJumpForwardStart");
        else if (firstPerson)
            _animation.CrossFade("JumpUpStart");
        else
            _animation.Play("JumpUpStart");
        StartCoroutine(JumpFall(_animation["JumpUpStart"].length * 0.6f, wasSprinting));
        return true;
    }

    /// <summary>
    /// Coroutine that after the delay tracks the highest Y reached as the fall start. The local
    /// third-person copy replays the falling clip each frame. After each frame it stops once
    /// DistToGround is below 1.1. The owner then takes peak height minus landing height (peak 12,
    /// landing 3 gives 9) as the fall distance for FallDamage, and every copy plays the landing.
    /// </summary>
    [RPC]
    public IEnumerator JumpFall(float delay, bool wasSprinting)
    {
        yield return new WaitForSeconds(delay);
        float startFallHeight = myTransform.position.y;
        while (true)
        {

            if (myTransform.position.y > startFallHeight)
                startFallHeight = myTransform.position.y;

            if (!firstPerson && isLocalPlayer)
            {
                if (wasSprinting)
                    _animation.Play("RunJumpForwardFalling");
                else if (firstPerson)
                    _animation.CrossFade("JumpUpFalling");
                else
                    _animation.Play("JumpUpFalling");
            }
            yield return null;
            if (DistToGround() < 1.1f)
                break;
        }
        if (isLocalPlayer)
        {
            float endFallHeight = myTransform.position.y;

            float fallDistance = Vector3.Distance(
                new Vector3(myTransform.position.x, startFallHeight, myTransform.position.z),
                new Vector3(myTransform.position.x, endFallHeight, myTransform.position.z)
            );

            FallDamage(fallDistance);
        }
        JumpLand(wasSprinting);
    }

    /// <summary>
    /// Plays the landing clip (with a 0.2-second crossfade in third person) and clears jumping so
    /// Move can detect ground again.
    /// </summary>
    public void JumpLand(bool wasSprinting)
    {
        if (wasSprinting)
            _animation.Play("RunJumpForwardLand");
        else if (firstPerson)
            _animation.CrossFade("JumpUpLand");
        else
            _animation.CrossFade("JumpUpLand", 0.2f);
        jumping = false;
    }

    /// <summary>
    /// RPC that plays the named jump clip directly.
    /// </summary>
    [RPC]
    public void NetworkJumps(string jumpAnim)
    {

        _animation.Play(jumpAnim);
    }

    /// <summary>
    /// Ignored when dead or within one second of the previous call; the timestamp updates even for
    /// short falls, so a short fall also blocks the next second. Over 7 units the damage is 6 per
    /// unit: 9 gives 54, 20 gives 120, and the achievement gets the distance truncated to an
    /// integer.
    /// </summary>
    public void FallDamage(float dist)
    {
        if (health.dead)
            return;
        if (Time.time - lastFallDamageTime < 1)
            return;
        lastFallDamageTime = Time.time;
        if (dist > 7)
        {
            AchievementManager.FreeFall((int)dist);
            health.ApplyDamage(dist * 6, myTransform, playerName, 1, false);
        }
    }

    /// <summary>
    /// Pull-out clips are on layer 4 with Once wrap, so they play over everything once; secondary
    /// and equipment both use GrenadePullOut.
    /// </summary>
    public void PullOutPrimary()
    {
        _animation.Play("PullOut");
    }

    public void PullOutSecondary()
    {
        _animation.Play("GrenadePullOut");
    }

    public void PullOutEquipment()
    {
        _animation.Play("GrenadePullOut");
    }

    /// <summary>
    /// Freezes horizontal position so an idle body does not drift, then crossfades the idle clip
    /// for the stance and weapon. Rifles and pistols have crouched idles; grenade, shield, supply
    /// box and claymore use standing clips in either stance, with the base "Standing" clip and an
    /// overlay on another layer fading in together.
    /// </summary>
    public void IdleAnimations()
    {
        myRigidbody.constraints = 0;
        myRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;

        if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Rifle)
            _animation.CrossFade("StandingIdle");
        else if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Rifle)
            _animation.CrossFade("CrouchIdle");

        else if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Pistol)
            _animation.CrossFade("StandingIdlePistol");
        else if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Pistol)
            _animation.CrossFade("CrouchIdlePistol");

        else if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Grenade)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("GrenadeHold");
        }

        else if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Grenade)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("GrenadeHold");
        }

        else if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Shield)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("StandingShieldMix");
        }

        else if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Shield)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("StandingShieldMix");
        }

        else if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.SupplyBox)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("StandingShieldMix");
        }

        else if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.SupplyBox)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("StandingShieldMix");
        }

        else if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Claymore)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("StandingShieldMix");
        }

        else if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Claymore)
        {
            _animation.CrossFade("Standing");
            _animation.CrossFade("StandingShieldMix");
        }
    }

    /// <summary>
    /// Estimates speed as the position change since the last call times 20: moving 0.05 units gives
    /// 1.0, used as clip speed within the clamps. The input passed to each state method is scaled
    /// by 25 or 15, but those methods only keep its sign, so the scale does not change the chosen
    /// clip. Grenade, supply box and claymore reuse the rifle locomotion set.
    /// </summary>
    public void Animations()
    {
        velocity = (myTransform.position - lastPos) * 20;

        // Standing/Jog/Run
        if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Rifle)
            StandingStateRifle(new Vector3(h, 0, v) * 25);

        // Crouch
        if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Rifle)
            CrouchedStateRifle(new Vector3(h, 0, v) * 15);

        // Pistol Standing            
        if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Pistol)
            StandingStatePistol(new Vector3(h, 0, v) * 25);

        // Pistol Crouch
        if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Pistol)
            CrouchedStatePistol(new Vector3(h, 0, v) * 15);

        if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Grenade)
            StandingStateRifle(new Vector3(h, 0, v) * 25);

        if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Grenade)
            CrouchedStateRifle(new Vector3(h, 0, v) * 15);

        if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Shield)
            StandingStateShield(new Vector3(h, 0, v) * 25);

        if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Shield)
            CrouchedStateShield(new Vector3(h, 0, v) * 15);

        if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.SupplyBox)
            StandingStateRifle(new Vector3(h, 0, v) * 25);
        if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.SupplyBox)
            CrouchedStateRifle(new Vector3(h, 0, v) * 25);

        if (_characterStance == CharacterStance.Standing && playerWeapons.weaponType == WeaponType.Claymore)
            StandingStateRifle(new Vector3(h, 0, v) * 25);
        if (_characterStance == CharacterStance.Crouched && playerWeapons.weaponType == WeaponType.Claymore)
            CrouchedStateRifle(new Vector3(h, 0, v) * 25);

            //Crossfade the new animation
            if (_characterState == CharacterState.Jump)
        {
            _animation[animName].speed = Mathf.Clamp(velocity.magnitude, 0.6f, maxJumpClamp);
            _animation.CrossFade(animName, 0.1f);
        }

        else if (grounded && !jumping)
        {
            if (_characterStance == CharacterStance.Crouched)
            {
                if (_characterState == CharacterState.Idle)
                    _animation.CrossFade(animName);

                else if (_characterState == CharacterState.Jog)
                {
                    _animation[animName].speed = Mathf.Clamp(velocity.magnitude, 0.1f, maxJogClamp);
                    _animation.CrossFade(animName);
                }
            }
            else if (_characterStance == CharacterStance.Standing)
                if (_characterState == CharacterState.Idle)
                    _animation.CrossFade(animName);

                else if (_characterState == CharacterState.Run)
                {
                    _animation[animName].speed = Mathf.Clamp(velocity.magnitude, 0.1f, maxRunClamp);
                    _animation.CrossFade(animName, 0.2f);
                }
                else if (_characterState == CharacterState.Jog)
                {
                    _animation[animName].speed = Mathf.Clamp(velocity.magnitude, 0.1f, maxJogClamp);
                    _animation.CrossFade(animName);
                }
        }

        // Overlays are stopped while running, so sprint clips show the whole body.
        if (additiveAnim != string.Empty)
            if (additive && _characterState != CharacterState.Run)
                _animation.CrossFade(additiveAnim, 0.1f);
            else
                _animation.Stop(additiveAnim);

        lastPos = myTransform.position;
    }

    /// <summary>
    /// Reduces input to -1, 0 or 1 per axis and maps the nine results to clips: for example h 0.3,
    /// v -1 gives (1,0,-1) and RunBackRightTurn, and no input gives Standing and Idle. Straight
    /// forward keeps Jog or Run from before; if the state is Idle then, neither branch matches and
    /// animName stays as it was until Decide sets Jog later that frame.
    /// </summary>
    public void StandingStateRifle(Vector3 m)
    {
        Vector3 input = new Vector3();
        input.x = m.x;
        if (input.x > 0) input.x = 1;
        if (input.x < 0) input.x = -1;
        input.z = m.z;
        if (input.z > 0) input.z = 1;
        if (input.z < 0) input.z = -1;
        Vector3 inputInt = input;
        if (inputInt == Vector3.forward)
        {
            if (_characterState == CharacterState.Jog)
            {
                _characterState = CharacterState.Jog;
                animName = "JogForward";
            }
            else if (_characterState == CharacterState.Run)
            {
                _characterState = CharacterState.Run;
                animName = "RunForward";
            }
        }
        else if (inputInt == Vector3.right)
        {
            _characterState = CharacterState.Jog;
            animName = "StrafeRight";
        }
        else if (inputInt == -Vector3.forward)
        {
            _characterState = CharacterState.Jog;
            animName = "RunBack";
        }
        else if (inputInt == -Vector3.right)
        {
            _characterState = CharacterState.Jog;
            animName = "StrafeLeft";
        }
        else if (inputInt == new Vector3(1, 0, 1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogForwardRightTurn";
        }

        else if (inputInt == new Vector3(-1, 0, 1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogForwardLeftTurn";
        }

        else if (inputInt == new Vector3(1, 0, -1))
        {
            _characterState = CharacterState.Jog;
            animName = "RunBackRightTurn";
        }

        else if (inputInt == new Vector3(-1, 0, -1))
        {
            _characterState = CharacterState.Jog;
            animName = "RunBackLeftTurn";
        }

        else
        {
            _characterState = CharacterState.Idle;
            animName = "Standing";
        }
    }

    /// <summary>
    /// Same sign mapping for the crouched rifle set; every direction sets Jog and reasserts the
    /// crouched stance, and no input gives Crouch and Idle.
    /// </summary>
    public void CrouchedStateRifle(Vector3 m)
    {
        Vector3 input = new Vector3();
        input.x = m.x;
        if (input.x > 0) input.x = 1;
        if (input.x < 0) input.x = -1;
        input.z = m.z;
        if (input.z > 0) input.z = 1;
        if (input.z < 0) input.z = -1;
        Vector3 inputInt = input;
        if (inputInt == Vector3.forward)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForward";
        }
        else if (inputInt == Vector3.right)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchRight";
        }
        else if (inputInt == -Vector3.forward)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBack";
        }
        else if (inputInt == -Vector3.right)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchLeft";
        }
        else if (inputInt == new Vector3(1, 0, 1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardRightTurn";
        }

        else if (inputInt == new Vector3(-1, 0, 1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardLeftTurn";
        }

        else if (inputInt == new Vector3(1, 0, -1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackRightTurn";
        }

        else if (inputInt == new Vector3(-1, 0, -1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackLeftTurn";
        }
        else
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Idle;
            animName = "Crouch";
        }
    }

    /// <summary>
    /// Pistol version of StandingStateRifle, with the same rule that straight forward keeps Jog or
    /// Run from before.
    /// </summary>
    public void StandingStatePistol(Vector3 m)
    {
        Vector3 input = new Vector3();
        input.x = m.x;
        if (input.x > 0) input.x = 1;
        if (input.x < 0) input.x = -1;
        input.z = m.z;
        if (input.z > 0) input.z = 1;
        if (input.z < 0) input.z = -1;
        Vector3 inputInt = input;
        if (inputInt == Vector3.forward)
        {
            if (_characterState == CharacterState.Jog)
            {
                _characterState = CharacterState.Jog;
                animName = "JogForwardPistol";
            }
            else if (_characterState == CharacterState.Run)
            {
                _characterState = CharacterState.Run;
                animName = "RunForwardPistol";
            }
        }
        else if (inputInt == Vector3.right)
        {
            _characterState = CharacterState.Jog;
            animName = "StrafeRightPistol";
        }
        else if (inputInt == -Vector3.forward)
        {
            _characterState = CharacterState.Jog;
            animName = "RunBackPistol";
        }
        else if (inputInt == -Vector3.right)
        {
            _characterState = CharacterState.Jog;
            animName = "StrafeLeftPistol";
        }
        else if (inputInt == new Vector3(1, 0, 1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogForwardRightTurnPistol";
        }

        else if (inputInt == new Vector3(-1, 0, 1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogForwardLeftTurnPistol";
        }

        else if (inputInt == new Vector3(1, 0, -1))
        {
            _characterState = CharacterState.Jog;
            animName = "RunBackRightTurnPistol";
        }

        else if (inputInt == new Vector3(-1, 0, -1))
        {
            _characterState = CharacterState.Jog;
            animName = "RunBackLeftTurnPistol";
        }

        else
        {
            _characterState = CharacterState.Idle;
            animName = "StandingPistol";
        }
    }

    /// <summary>
    /// Pistol version of the crouched mapping.
    /// </summary>
    public void CrouchedStatePistol(Vector3 m)
    {
        Vector3 input = new Vector3();
        input.x = m.x;
        if (input.x > 0) input.x = 1;
        if (input.x < 0) input.x = -1;
        input.z = m.z;
        if (input.z > 0) input.z = 1;
        if (input.z < 0) input.z = -1;
        Vector3 inputInt = input;
        if (inputInt == Vector3.forward)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardPistol";
        }
        else if (inputInt == Vector3.right)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchRightPistol";
        }
        else if (inputInt == -Vector3.forward)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackPistol";
        }
        else if (inputInt == -Vector3.right)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchLeftPistol";
        }
        else if (inputInt == new Vector3(1, 0, 1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardRightTurnPistol";
        }

        else if (inputInt == new Vector3(-1, 0, 1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardLeftTurnPistol";
        }

        else if (inputInt == new Vector3(1, 0, -1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackRightTurnPistol";
        }

        else if (inputInt == new Vector3(-1, 0, -1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackLeftTurnPistol";
        }

        else
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Idle;
            animName = "CrouchPistol";
        }
    }

    /// <summary>
    /// Shield version of the standing mapping; its back diagonals use the JogBack clips.
    /// </summary>
    public void StandingStateShield(Vector3 m)
    {
        Vector3 input = new Vector3();
        input.x = m.x;
        if (input.x > 0) input.x = 1;
        if (input.x < 0) input.x = -1;
        input.z = m.z;
        if (input.z > 0) input.z = 1;
        if (input.z < 0) input.z = -1;
        Vector3 inputInt = input;
        if (inputInt == Vector3.forward)
        {
            if (_characterState == CharacterState.Jog)
            {
                _characterState = CharacterState.Jog;
                animName = "JogForwardShield";
            }
            else if (_characterState == CharacterState.Run)
            {
                _characterState = CharacterState.Run;
                animName = "RunForwardShield";
            }
        }
        else if (inputInt == Vector3.right)
        {
            _characterState = CharacterState.Jog;
            animName = "StrafeRightShield";
        }
        else if (inputInt == -Vector3.forward)
        {
            _characterState = CharacterState.Jog;
            animName = "RunBackShield";
        }
        else if (inputInt == -Vector3.right)
        {
            _characterState = CharacterState.Jog;
            animName = "StrafeLeftShield";
        }
        else if (inputInt == new Vector3(1, 0, 1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogForwardRightTurnShield";
        }

        else if (inputInt == new Vector3(-1, 0, 1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogForwardLeftTurnShield";
        }

        else if (inputInt == new Vector3(1, 0, -1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogBackRightTurnShield";
        }

        else if (inputInt == new Vector3(-1, 0, -1))
        {
            _characterState = CharacterState.Jog;
            animName = "JogBackLeftTurnShield";
        }

        else
        {
            _characterState = CharacterState.Idle;
            animName = "StandingShield";
        }
    }

    /// <summary>
    /// Shield version of the crouched mapping.
    /// </summary>
    public void CrouchedStateShield(Vector3 m)
    {
        Vector3 input = new Vector3();
        input.x = m.x;
        if (input.x > 0) input.x = 1;
        if (input.x < 0) input.x = -1;
        input.z = m.z;
        if (input.z > 0) input.z = 1;
        if (input.z < 0) input.z = -1;
        Vector3 inputInt = input;
        if (inputInt == Vector3.forward)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardShield";
        }
        else if (inputInt == Vector3.right)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchRightShield";
        }
        else if (inputInt == -Vector3.forward)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackShield";
        }
        else if (inputInt == -Vector3.right)
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchLeftShield";
        }
        else if (inputInt == new Vector3(1, 0, 1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardRightTurnShield";
        }

        else if (inputInt == new Vector3(-1, 0, 1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchForwardLeftTurnShield";
        }

        else if (inputInt == new Vector3(1, 0, -1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackRightTurnShield";
        }

        else if (inputInt == new Vector3(-1, 0, -1))
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Jog;
            animName = "CrouchBackLeftTurnShield";
        }

        else
        {
            _characterStance = CharacterStance.Crouched;
            _characterState = CharacterState.Idle;
            animName = "CrouchShield";
        }
    }

    /// <summary>
    /// Coroutine that clears reload and fire state, returns to standing, resets weapons, hides the
    /// HUD, crosshair and the four scope edge panels, and restores the standing camera height and
    /// capsule with the same values as Crouch's stand-up.
    /// </summary>
    public IEnumerator DeathReset()
    {
        reloading = false;
        firing = false;
        _characterState = CharacterState.Idle;
        _characterStance = CharacterStance.Standing;
        playerWeapons.DeathReset();
        playerHud.drawHud = false;
        playerGUI.HideCrosshair();
        scopeLeft.enabled = false;
        scopeRight.enabled = false;
        scopeTop.enabled = false;
        scopeBottom.enabled = false;

        StartCoroutine(LerpToPosY(camTar, 2.2f, 4));
        CapsuleCollider capsule = (CapsuleCollider)collider;
        Vector3 center = capsule.center;
        center.y = 1.15f;
        capsule.center = center;
        capsule.height = 2.35f;
        yield return null;
    }

    /// <summary>
    /// Only the live local player reacts, and objects tagged "Flag" must carry a Flag component. An
    /// enemy flag is picked up; the own team's flag is returned when away from base, or, when at
    /// base and this player carries a flag, scores a capture and announces it to all.
    /// </summary>
    public void OnTriggerEnter(Collider collider)
    {
        if (!isLocalPlayer || health.dead)
            return;

        if (collider.tag == "Flag" )
        {
            Flag aFlagScript = (Flag)collider.transform.GetComponent(typeof(Flag));
            if (aFlagScript.team != this.team)
            {
                flagScript = aFlagScript;
                flagScript.PickedUp(playerName, myTransform, this);
            }
            else if (aFlagScript.team == this.team)
            {
                if (!aFlagScript.atBase)
                    aFlagScript.ReturnToBase(false);
                else if (hasFlag && aFlagScript.atBase)
                {
                    scoreTracker.CapFlag(playerName, team);
                    playerGUI.photonView.RPC("ChatFlagCap", PhotonTargets.All, playerName, team);
                }
            }
        }
    }

    /// <summary>
    /// RPC that posts the flag-drop message for this player's name and team to the chat.
    /// </summary>
    [RPC]
    public void FlagDrop()
    {
        playerGUI.ChatFlagDropped(playerName, team);
    }

    /// <summary>
    /// Delays the cock clip by 0.3 seconds; the clip runs on layer 3 at 0.65 speed as set in Awake.
    /// </summary>
    public IEnumerator ShotgunCock()
    {
        yield return new WaitForSeconds(0.3f);
        _animation.CrossFade("CockShotgun");
    }

    /// <summary>
    /// Only clears the toggle; the scope fade-out follows through Decide's scope block on a later
    /// frame.
    /// </summary>
    public void BreakScope()
    {
        scopeToggle = false;
    }

    /// <summary>
    /// Overlaps a sphere at the transform's pivot with the capsule radius minus 0.05 through
    /// layerMask. Any overlap returns the distance of a fresh, unset hit, which is zero, and no
    /// overlap returns 1000, so the result is effectively a yes or no for the 1.4 and 1.1
    /// thresholds.
    /// </summary>
    public float DistToGround()
    {
        RaycastHit hitGround = new RaycastHit();
        Collider[] overlaps = Physics.OverlapSphere(myTransform.position, ((CapsuleCollider)transform.collider).radius - 0.05f, layerMask);
        if (overlaps.Length > 0)
            return hitGround.distance;
        else
            return 1000f;
    }

    /// <summary>
    /// Flips every bit of layerMask, so each call swaps which layers the casts include and two
    /// calls restore the original mask.
    /// </summary>
    public void Main()
    {
        layerMask = ~layerMask;
    }
}
