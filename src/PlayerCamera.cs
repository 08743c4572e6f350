using UnityEngine;

[System.Serializable]
public class PlayerCamera  : MonoBehaviour
{
	public float forwardOffset = 0.35f;
	public float upOffset = 0.25f;
	/// <summary>
	/// The current clip points. This is for camera avoidance with walls.
	/// </summary>
	public ClipPlanePoints currentClipPoints;
	
	/// <summary>
	/// The GUI scale. Debuging purposes only.
	/// </summary>
	public float guiScale = 2.0f;
	
	/// <summary>
	/// The look sensitivity x.
	/// </summary>
	public float lookSensitivityX = 5.0f;
	
	/// <summary>
	/// The look sensitivity y.
	/// </summary>
	public float lookSensitivityY = 5.0f;
	
	public float moveSpeed = 5.0f;
	
	/// <summary>
	/// The pan speed.
	/// </summary>
	public float panSpeed = 10.0f;
	
	/// <summary>
	/// The zoom speed.
	/// </summary>
	public float zoomSpeed = 15.0f;
	
	/// <summary>
	/// Determine if the current target is next to a wall
	/// </summary>
	public bool hitTargetWall = false;
	
	/// <summary>
	/// If true, this camera can no longer move.  Can be a bug.  Take it for a feature.
	/// </summary>
	public bool cameraLock = false;
	
	/// <summary>
	/// If true, the the game is done, and will show the final winning shot.
	/// </summary>
	private bool gameOver = false;
	
	/// <summary>
	/// The target's side (immersive)
	/// </summary>
	public int targetSide = 1;
	
	/// <summary>
	/// The desired transform this camera should return to when the game is over.
	/// </summary>
	public Transform gDefault;
	
	/// <summary>
	/// Spectate mode is where the camera is free roaming, but can continue following targets.
	/// </summary>
	public bool spectate = false;
	
	/// <summary>
	/// The target to follow.
	/// </summary>
	public Transform followTarget;
	
	/// <summary>
	/// The target being followed by the camera.
	/// </summary>
	public Transform target;
	
	/// <summary>
	/// The start zoom speed.
	/// </summary>
	private float startZoomSpeed;
	
	/// <summary>
	/// Time left from last frame.
	/// </summary>
	private float delta;
	
	/// <summary>
	/// The shifting speed.
	/// </summary>
	private float shiftSpeed = 1;
	
	/// <summary>
	/// Determines if the camva can move.  Kindof like Camera lock but not.
	/// </summary>
	public bool  canMove = true;
	
	/// <summary>
	/// A quick reference to the health script
	/// </summary>
	private Health health;
	
	/// <summary>
	/// A cash of the transform component (input) for less local values
	/// </summary>
	private Transform myTransform;
	
	private float failDistance;
	
	/// <summary>
	/// Multiplier on the mouse sensitivity.
	/// </summary>
	public float scopeMod = 1;
	
	/// <summary>
	/// The compensate target position.
	/// </summary>
	public Vector3 compensateTargetPosition = new Vector3();
	
	/// <summary>
	/// Holds the list of players that can be spectated.
	/// </summary>
	private GameSetup gameSetup;
	
	/// <summary>
	/// The target to follow
	/// </summary>
	private int followTargetIndex = -1;
	
	/// <summary>
	/// It is being shaken
	/// </summary>
	private bool shaking;
	
	/// <summary>
	/// The near clip plane.  This is the closest point to the camera.  We use this to calulate its world position relative to the camera transform so we can move the camera
	/// to the intended location, and not behind any walls and shit
	/// </summary>
	private float nCP;
	
	/// <summary>
	/// THEW NEW GUI INTERFEWCE.
	/// </summary>
	private PlayerGUI playerGUI;
	
	/// <summary>
	/// The player HU.D
	/// </summary>
	private PlayerHUD playerHud;
	
	public PlayerControl playerControl;
	
	public PlayerWeapons playerWeapons;
	
	private Camera cam;  // Our Camera
	private float halfFOV;  // Half the field of view in radians
	private float aspect;  // Get a new aspect ratio (if changed) each frame
	private float height;  // The near clip plane height
	private float width;  // The near clip plane width
	private float currentMagnitude;
	
	/// <summary>
	/// Layers that the camera collision checks hit.
	/// </summary>
	private int layerMask = 4423424;
	
	//Input
	private bool o;
	private float mouseWheel;
	private bool m1;
	private bool m2;
	private bool middleMouse;
	private float mX;
	private float mY;
	private float vertical;
	private float horizontal;
	private float sprint;
	private float space;
	private bool spaceD;
	private Vector3 fwd;
	private Vector3 right;
	private Vector3 up;
	private bool zoom;
	private bool moving;
	private bool looking;
	private bool panning;
	public float kickBack = 0.0f;
	private Vector3 endTargetOffset;
	private EndGameCamera endGameCamera;
	
	/*
	=============================================================
	Start of rpg cam ripped functions
	=============================================================
	*/
	//Third Person Player Camera
	public bool scoped = false;
	
	public float distance = 5.0f;
	public float distanceMin = 3.0f;
	public float distanceMax = 10.0f;
	public float distanceSmooth = 0.05f;
	public float distanceResumeSmooth = 1;
	
	public float x_mouseSensitivity = 5.0f;
	public float y_mouseSensitivity = 5.0f;
	public float x_Smooth = 0.05f;
	public float y_Smooth = 0.1f;
	public float y_minLimit = -40;
	public float y_maxLimit = 80;
	
	public float occlusionDistanceStep = 0.5f;
	public int maxOcclusionChecks = 10;
	public float mouseSensitivityModifier = 1f;
	private bool followingTarget = false;
	public int spectateTargetIndex = 0;
	
	public float mouseX = 0f;
	public float mouseY = 0f;
	
	private float velX = 0f;
	private float velY = 0f;
	private float velZ = 0f;
	private float velDistance = 0f;
	private float startDistance = 5.0f;
	private Vector3 desiredPosition = Vector3.zero;
	private Vector3 newPosition = Vector3.zero;
	private float desiredDistance;
	private float preOccludedDistance = 0;
	
	public float spectateBoundsMinX;
	public float spectateBoundsMaxX;
	public float spectateBoundsMinZ;
	public float spectateBoundsMaxZ;
	public float spectateBoundsMinY;
	public float spectateBoundsMaxY;
	
	private float scopedSpeedDecrease = 1;
	public int totalDead = 0;
	
	public virtual void Awake ()
	{		
		endGameCamera = (EndGameCamera)GetComponent(typeof(EndGameCamera));
		// The end-game camera stays off until SetWinnerTarget hands control to it.
		endGameCamera.enabled = false;
		
		startZoomSpeed = zoomSpeed;
		
		cam = (Camera)GetComponent(typeof(Camera));
		playerHud = (PlayerHUD)GetComponent(typeof(PlayerHUD));
		myTransform = transform;
		// Awake requires a "Global" object with PlayerGUI and GameSetup, an EndGameCamera on this
		// object, and all six boundary objects. If any are missing, Find or GetComponent returns
		// null and the next access throws.
		playerGUI = (PlayerGUI)GameObject.Find("Global").GetComponent(typeof(PlayerGUI));
		gameSetup = (GameSetup)playerGUI.GetComponent(typeof(GameSetup));
		
		// Each boundary is read once here. Moving a boundary object later does not change these
		// limits.
		spectateBoundsMinX = ((Transform)GameObject.Find("WestBoundry").GetComponent(typeof(Transform))).position.x;
		spectateBoundsMaxX = ((Transform)GameObject.Find("EastBoundry").GetComponent(typeof(Transform))).position.x;
		spectateBoundsMaxZ = ((Transform)GameObject.Find("NorthBoundry").GetComponent(typeof(Transform))).position.z;
		spectateBoundsMinZ = ((Transform)GameObject.Find("SouthBoundry").GetComponent(typeof(Transform))).position.z;
		spectateBoundsMaxY = ((Transform)GameObject.Find("UpBoundry").GetComponent(typeof(Transform))).position.y;
		spectateBoundsMinY = ((Transform)GameObject.Find("DownBoundry").GetComponent(typeof(Transform))).position.y;
		
		mouseSensitivityModifier = PlayerPrefs.GetFloat("mouseSensitivity", 1);
	}
	
	public virtual void Start ()
	{
		Vector3 angles = transform.eulerAngles;		
	}
	
	public virtual void SendTarget (Transform tar)
	{
		target = tar;
		playerControl = (PlayerControl)target.root.GetComponent(typeof(PlayerControl));
		playerWeapons = (PlayerWeapons)target.root.GetComponent(typeof(PlayerWeapons));
		health = (Health)target.root.GetComponent(typeof(Health));
		playerHud.playerControl = playerControl;
		playerHud.playerWeapons = playerWeapons;
		playerHud.health = health;
		playerHud.FirstSpawn();
		// A new collision coroutine starts on each call. Earlier ones keep running until target
		// becomes null or playerControl is gone.
		StartCoroutine(CameraTargetCollision());
		// Reset must run after target is set, so the orbit starts at a clamped distance that is
		// also recorded as the pre-occlusion distance.
		Reset();
	}
	
	public virtual void SetWinnerTarget (Transform tar)
	{
		// The player body is made kinematic so physics no longer moves it during the final shot.
		if(playerControl)
			playerControl.myRigidbody.isKinematic = true;
		endGameCamera.enabled = true;
		endGameCamera.target = tar;
		endGameCamera.SetCameraType();
		gameOver = true;
		// Disabling this component stops LateUpdate, so the winner shot is not overridden
		// afterward.
		enabled = false;
		playerHud.drawHud = false;
	}
	
	public virtual void LateUpdate ()
	{		
		if(cameraLock)
			return;
		
		
		//First Person Camera
		if(playerControl){
			//FOR DEAD SPECTATOR MODES
				if(health.dead == true && !health.canRespawn && !spectate) {
					if(playerControl.shouldToggleScope) {
						if(playerWeapons.scoped){
							playerControl.BreakScope();
							playerControl.FadeFromScope();
						}
					}
					spectate = true;
					target = null;
					((GUITexture)GameObject.Find("BloodGradiant").GetComponent(typeof(GUITexture))).enabled = false;
					return;
				}
			
			if(playerControl.m2 || (playerControl.scopeToggle && health.dead == false)) {
				// Weapon slot 2 never slows aiming, even while scoped. An empty slot at the
				// selected index leaves scopedSpeedDecrease at whatever it was last frame.
				if(playerWeapons.selectedWeapon != 2) {
					if(playerWeapons.weapons[playerWeapons.selectedWeapon])
						scopedSpeedDecrease = (1f - 1f/playerWeapons.weapons[playerWeapons.selectedWeapon].scopePower)/2;
				} else {
					scopedSpeedDecrease = 1;
				}
			} else {
				scopedSpeedDecrease = 1;
			}
			
			if(playerControl.firstPerson == true) {
				HandleFirstPersonPlayerInput();				
				UpdateRotation();
				//Redundant
				if(health.startingCamTarget == null && health.dead == false){
					Debug.Log("reset 0");
					health.startingCamTarget = target;
				}
				if((playerControl.m2) && health.dead == false && playerControl.canFire && playerWeapons.weaponType != WeaponType.Grenade && playerWeapons.weaponType != WeaponType.SupplyBox) {
					scoped = true;
				} else {
					scoped = false; 
				}
				return;
			}
		}
		//END FIRST PERSON CAMERA
		//-----------------------------
		if(target){
			if(!spectate) {
					if(health){
						if(health.startingCamTarget == null && health.dead == false){
							Debug.Log("reset 1");
							health.startingCamTarget = target;
						}
					}
					if(GameRules.gameOver && health.dead == false){
						Debug.Log("reset 2");
						target = playerControl.head;
					}
				//======================
				//Scope Input
				//======================
				if((playerControl.m2) && health.dead == false && playerControl.canFire && playerWeapons.weaponType != WeaponType.Grenade && playerWeapons.weaponType != WeaponType.SupplyBox) {
					scoped = true;
				} else {
					scoped = false; 
				}
				//END SCOPE INPUT ^
				//======================
			} else {
				//------------------
				//BEGIN SPECATE INPUT 
				//------------------				
				if(Input.GetButtonDown("Pause")) {
					spectate = false;
					target = null;
					playerGUI.weaponSelect = false;
					playerGUI.pickTeam = true;
				}				
				if(Input.GetButtonDown("Fire1")) {
					Debug.Log("Follow +");
					// Fire1 steps to the next player in the list, wrapping to 0. Dead players and
					// names with no object in the scene (a spectator's own entry) are skipped
					// until a living one is found or every entry has been passed.
					if(spectateTargetIndex + 1 >=  gameSetup.playerList.Length) {
						spectateTargetIndex = 0;
					} else {
						spectateTargetIndex ++;
					}
					var targetCount = 0;
					totalDead = 0;
					//Continue to pick new people to target if they are alive or none remain
					while(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name) == null || ((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead == true) {
						//Count up the total dead to get a full loop count
						if(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name)) {
							if(((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead == true) {
								totalDead ++;
							} 
						} else {
						totalDead ++;
						}
						//We've checked every known playerthat has a null or dead state. Exit!
						if(totalDead == gameSetup.playerList.Length) {
							break;
						}			
						if(spectateTargetIndex + 1 >=  gameSetup.playerList.Length) {
							spectateTargetIndex = 0;
						} else {
							spectateTargetIndex ++;
						}
						targetCount ++;
					}
					if(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name)) {
						Debug.Log(gameSetup.playerList[spectateTargetIndex].name + ":" + ((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead);
						target = ((PlayerControl)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(PlayerControl))).head;
					}
				}
				if(Input.GetButtonDown("Jump")) {
					Debug.Log("Dropped Spectate Target");
					followingTarget = false;
					followTarget = null;
					target = null;	
				}
				//END SPECTATE INPUT
				//========================
			}
			if(!target)
				return;
			//========================
			//Input
			//========================
			HandlePlayerInput();
			var count = 0;			
			// The position is computed at least once. It is then recomputed, with the distance
			// pulled in by occlusionDistanceStep, for as long as CheckIfOccluded reports a hit and
			// the pass count is under maxOcclusionChecks.
			do
			{
				CalculateDesiredPosition();
				count++;
			}
			while(CheckIfOccluded(count));
			
			//========================
			//END INPUT
			
			//=========================
			//Update Position
			UpdatePosition();
			//END UPDATE POSITION
			
		//=====================
		//END THIRD PERSON CAMERA
		//=====================
		}else if(spectate)
			DetectInput();
	}
	
	//RPG CAM STUFF
	//========================
	//Functions
	//========================
	public virtual void UpdateRotation ()
	{
		myTransform.position = playerControl.head.position;
		
		// The look bone carries the vertical aim and the player body carries the yaw. The camera
		// copies both, so the view and the character stay aligned.
		playerControl.lookBone.eulerAngles = new Vector3(mouseY,playerControl.lookBone.eulerAngles.y,playerControl.lookBone.eulerAngles.z);
		playerControl.transform.eulerAngles = new Vector3(playerControl.transform.eulerAngles.x,mouseX,playerControl.transform.eulerAngles.z);
		myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,playerControl.transform.eulerAngles.y,myTransform.eulerAngles.z);
		// These offsets come from the previous frame's pitch, because they are recalculated below
		// after they are applied.
		myTransform.position += playerControl.head.up * forwardOffset;
		myTransform.position += -playerControl.head.right * upOffset;
		
		// The pitch is in 0..360 degrees. Values up to 305 cover looking level to down, and they
		// push the camera forward as the pitch grows. For example, pitch 30 gives forwardOffset
		// 30/75/1.75 ≈ 0.229 and upOffset 0.429, clamped to 0.35. Values above 305 mean looking
		// up: forwardOffset is 0 and upOffset grows with (360 - pitch), clamped to 0.2..0.45.
		if(myTransform.eulerAngles.x < 305 ) {
			forwardOffset = (myTransform.eulerAngles.x / 75 / 1.75f);
			upOffset = .2f + forwardOffset;
			upOffset = Mathf.Clamp(upOffset,.1f,.35f);
		} else {
			forwardOffset = 0;
			upOffset = (360 - myTransform.eulerAngles.x) / 305 * 3;
			upOffset = Mathf.Clamp(upOffset,.2f,.45f);
		}
		myTransform.localEulerAngles = new Vector3(playerControl.lookBone.eulerAngles.x ,myTransform.localEulerAngles.y,myTransform.localEulerAngles.z);
	}
	
	public virtual void HandleFirstPersonPlayerInput ()
	{
		var mouseXAxis = Input.GetAxis ("Mouse X");
		var mouseYAxis = Input.GetAxis ("Mouse Y");
		mouseX += mouseXAxis * x_mouseSensitivity * mouseSensitivityModifier * scopeMod * scopedSpeedDecrease;
		mouseY -= mouseYAxis * y_mouseSensitivity * mouseSensitivityModifier * scopeMod * scopedSpeedDecrease;
		//Kick back
		if(kickBack > 0) {
			// Recoil decays at 20 degrees per second. A kick of 2 is gone after 0.1 s.
			kickBack -= Time.deltaTime * 20.0f;
			if(kickBack < 0) 
				kickBack = 0;
		}
		
		mouseY -= kickBack;
		// Kickback is taken off before the clamp, so recoil can never lift the pitch past
		// y_minLimit.
		mouseY = ClampAngle(mouseY,y_minLimit,y_maxLimit);
		
	}
	public virtual void HandlePlayerInput ()
	{
		var mouseXAxis = Input.GetAxis ("Mouse X");
		var mouseYAxis = Input.GetAxis ("Mouse Y");
		
		mouseX += mouseXAxis * x_mouseSensitivity * mouseSensitivityModifier * scopeMod * scopedSpeedDecrease;
		mouseY -= mouseYAxis * y_mouseSensitivity * mouseSensitivityModifier * scopeMod * scopedSpeedDecrease;
		
		//KickBack
		if(kickBack > 0) {
			kickBack -= Time.deltaTime * 20;
			if(kickBack < 0) 
				kickBack = 0;
		}
		mouseY -= kickBack;
		mouseY = ClampAngle(mouseY,y_minLimit,y_maxLimit);
	}
	
	public virtual void CalculateDesiredPosition ()
	{
		ResetDesiredDistance();
		distance = Mathf.SmoothDamp(distance,desiredDistance,ref velDistance,distanceSmooth);
		
		//First person if using spring arm
		if(playerControl && playerControl.firstPerson)
			distance = Mathf.Clamp(distance, 0, 0.001f);
		else 
			distance = Mathf.Clamp(distance, distanceMin, distanceMax);
		
		desiredPosition = CalculatePosition(mouseY,mouseX,distance);
	}
	
	public virtual Vector3 CalculatePosition (float rotationX, float rotationY, float distance)
	{
		if(!target)
			return Vector3.zero;
		Vector3 direction = new Vector3(0,0,-distance);
		Quaternion rotation = Quaternion.Euler(rotationX,rotationY,0);
		return target.position + (rotation*direction);
	}
	
	public virtual bool CheckIfOccluded (int count)
	{
		if(!target)
			return false;
			
		var isOccluded = false;
		// -1 means no line from the target hit anything on layerMask. Any other value is the
		// shortest hit distance.
		var nearestDistance = CheckCameraPoints(target.position,desiredPosition);
		
		if (nearestDistance != -1){
			// On the final pass the step-in is skipped. The camera jumps to the nearest hit minus
			// the near clip distance, which puts it just in front of the wall. That distance can
			// go below 0.25, and below zero for a hit closer than nCP.
			if (count < maxOcclusionChecks){
				isOccluded = true;
				distance -= occlusionDistanceStep;
				
				// A floor of 0.25 keeps repeated steps from pushing the camera through or behind
				// the target.
				if (distance < 0.25f)
					distance = 0.25f;
			}
			else
				distance = nearestDistance - nCP;
			
			desiredDistance = distance;
		}
		return isOccluded;
	}
	
	public virtual float CheckCameraPoints (Vector3 from, Vector3 to)
	{
		var distance = -1.0f;
		var hit = new RaycastHit();
		
		ClipPlanePoints clipPlanePoints = ClipPlaneAtNear(to);
				
		if(Physics.Linecast(from,clipPlanePoints.UpperLeft,out hit, layerMask)){
			distance = hit.distance;
		}
		if(Physics.Linecast(from,clipPlanePoints.UpperRight,out hit, layerMask)){
			if(hit.distance < distance || distance == -1){
				distance = hit.distance;
			}
		}
		if(Physics.Linecast(from,clipPlanePoints.LowerLeft,out hit, layerMask)){
			if(hit.distance < distance || distance == -1){
				distance = hit.distance;
			}
		}
		if(Physics.Linecast(from,clipPlanePoints.LowerRight,out hit, layerMask)){
			if(hit.distance < distance || distance == -1){
				distance = hit.distance;
			}
		}
		// The fifth line runs to a point nCP behind the desired position, so a wall just behind
		// the camera also counts.
		if(Physics.Linecast(from,to + myTransform.forward * -nCP, out hit, layerMask)){
			if(hit.distance < distance || distance == -1){
				distance = hit.distance;
			}
		}
		return distance;
	}
	
	public virtual void ResetDesiredDistance ()
	{
		// Once the camera has been pulled in, it goes back to preOccludedDistance only if a line
		// to that full distance is clear, or the nearest hit lies beyond it. Otherwise the shorter
		// distance stays.
		if (desiredDistance < preOccludedDistance){		
			var pos = CalculatePosition(mouseY,mouseX,preOccludedDistance);			
			// This reads target.position without a null check, so callers must ensure target is
			// set.
			var nearestDistance = CheckCameraPoints(target.position,pos);
			
			if (nearestDistance == -1 || nearestDistance > preOccludedDistance)
				desiredDistance = preOccludedDistance;
		}
	}
	
	public virtual void UpdatePosition ()
	{
		myTransform.position = desiredPosition;
		
		myTransform.LookAt(target);
	}
	
	public virtual void Reset ()
	{
			mouseX = 0;
			mouseY = 10;
			distance = Mathf.Clamp(distance,distanceMin,distanceMax);
			startDistance = distance;
			desiredDistance = distance;
			preOccludedDistance = distance;
	}
	//=================
	//END RPG CAMERA STUFF
	//================
	
	public virtual System.Collections.IEnumerator CameraTargetCollision ()
	{
		compensateTargetPosition = target.position;
		while(target)
		{
			if(!playerControl) {
				yield return null;
				yield break;
			}
				
			Vector3 dir = new Vector3();
			RaycastHit hit = new RaycastHit();
			
			if(targetSide == 0)
				dir = -target.right;
			else 
				dir = target.right;
			
				// The ray on the chosen side of the target is 1 unit long. A hit within 0.5 pushes
				// the target 0.1 away from the wall each frame.
				if (Physics.Raycast(target.position, dir, out hit, 1, layerMask)) 
				{
					if(hit.distance < 0.5f) {
						if(hitTargetWall == false)
							hitTargetWall = true;
							
						Debug.DrawLine(target.position,hit.point, Color.red);
						// This moves the target transform itself, not a copy.
						target.position += dir * -0.1f;
					}
					
				} else {
						// When the wall is no longer there, the camera side is swapped once.
						if(hitTargetWall == true) {
						hitTargetWall = false;
						playerControl.SwapCameraSide(targetSide);
					}
				}
			yield return null;
		}
	}

	public virtual void Kick (float am)
	{
		kickBack += am;
	}
	
	public virtual void DetectInput ()
	{
		o = Input.GetButtonDown("Pause");
		up = myTransform.up;
		fwd = myTransform.forward;
		right = myTransform.right;
		sprint = Input.GetAxis("Sprint");
		mouseWheel = Input.GetAxis("Mouse ScrollWheel");
		m1 = Input.GetButtonDown("Fire1");
		m2 = Input.GetButtonDown("Fire2");
		middleMouse = Input.GetButton("Fire3");
		mX = Input.GetAxis("Mouse X");
		mY = Input.GetAxis("Mouse Y");
		vertical = Input.GetAxis("Vertical");
		horizontal = Input.GetAxis("Horizontal");
		space = Input.GetAxis("Jump");
		spaceD = Input.GetButtonDown("Jump");
		Decide();
	}
	public virtual void Decide ()
	{
		var targetCount = 0;
		delta = Time.deltaTime;	
		//We are a spectator!!
		if(!target) {
			if(o) {
				spectate = false;
				playerGUI.weaponSelect = false;
				playerGUI.pickTeam = true;
					
			}
			if(vertical != 0 || horizontal != 0) {
				moving = true;
				Move();
			} else
				moving = false;
			if(mX != 0 || mY != 0) {
				looking = true;
				MouseLook();
			}else
				looking = false;
			if(mouseWheel != 0) {
				zoom = true;
				MouseZoom();
			}else {
				// Zoom speed grows by startZoomSpeed on every frame the wheel moves, and it
				// returns to the start value on the first idle frame.
				zoomSpeed = startZoomSpeed;
				zoom = false;
			}
			if(m1) {
				Debug.Log("Follow +");
				if(spectateTargetIndex + 1 >=  gameSetup.playerList.Length) {
					spectateTargetIndex = 0;
				} else {
					spectateTargetIndex ++;
				}
				targetCount = 0;
				totalDead = 0;
				//Continue to pick new people to target if they are alive or none remain
				while(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name) == null || ((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead == true) {
					//Count up the total dead to get a full loop count
					if(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name)) {
						if(((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead == true) {
							totalDead ++;
						} 
					} else {
						Debug.Log("OutInWhile");
					totalDead ++;
					}
					//We've checked every known playerthat has a null or dead state. Exit!
					if(totalDead == gameSetup.playerList.Length) {
						break;
					}			
					if(spectateTargetIndex + 1 >=  gameSetup.playerList.Length) {
						spectateTargetIndex = 0;
					} else {
						spectateTargetIndex ++;
					}
					targetCount ++;
				}
				if(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name)) {
					Debug.Log(gameSetup.playerList[spectateTargetIndex].name + ":" + ((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead);
					target = ((PlayerControl)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(PlayerControl))).head;
				}
				// Reset also puts the mouse angles back to 0 and 10, so each new follow target
				// starts from the same orbit.
				Reset();
			}			
		} else {
			if(o) {
				spectate = false;
				target = null;
				playerGUI.weaponSelect = false;
				playerGUI.pickTeam = true;
			}
			if(m1) {
				Debug.Log("Follow +");
				if(spectateTargetIndex + 1 >=  gameSetup.playerList.Length) {
					spectateTargetIndex = 0;
				} else {
					spectateTargetIndex ++;
				}
				targetCount = 0;
				totalDead = 0;
				//Continue to pick new people to target if they are alive or none remain
				while(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name) == null || ((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead == true) {
					//Count up the total dead to get a full loop count
					if(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name)) {
						if(((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead == true) {
							totalDead ++;
						} 
					} else {
						Debug.Log("OutInWhile");
					totalDead ++;
					}
					//We've checked every known playerthat has a null or dead state. Exit!
					if(totalDead == gameSetup.playerList.Length) {
						break;
					}			
					if(spectateTargetIndex + 1 >=  gameSetup.playerList.Length) {
						spectateTargetIndex = 0;
					} else {
						spectateTargetIndex ++;
					}
					targetCount ++;
				}
				if(GameObject.Find(gameSetup.playerList[spectateTargetIndex].name)) {
					Debug.Log(gameSetup.playerList[spectateTargetIndex].name + ":" + ((Health)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(Health))).dead);
					target = ((PlayerControl)GameObject.Find(gameSetup.playerList[spectateTargetIndex].name).GetComponent(typeof(PlayerControl))).head;
				}
			}
		}
	}
	
	public virtual int ShiftFollowIndex (int dir)
	{
		// The index wraps to 0 only when it passes Length, not Length - 1. The return value is
		// always 0.
		if (followTargetIndex + dir > gameSetup.playerList.Length) {
			followTargetIndex = 0;
		} else if (followTargetIndex + dir < 0) {
			followTargetIndex = gameSetup.playerList.Length - 1;
		} else {
			followTargetIndex += dir;
		}
		return 0;
	}
	
	public virtual void MouseLook ()
	{
		if(panning)
			return;
		
		//Get the rotation direction from mouse movement
		Vector3 angles = myTransform.localEulerAngles;
		angles.y = myTransform.localEulerAngles.y + (mX * lookSensitivityX * delta);
		myTransform.localEulerAngles = angles;
		
		angles = myTransform.localEulerAngles;
		angles.x = myTransform.localEulerAngles.x + (-mY * lookSensitivityY * delta);
		myTransform.localEulerAngles = angles;
	}
	
	public virtual void Move ()
	{
		//Calculate Horizonatal and Vertical movement
		myTransform.position += (right * (moveSpeed * (shiftSpeed + sprint))) * horizontal * delta;
		myTransform.position += (fwd * moveSpeed * (shiftSpeed + sprint)) * vertical * delta;
		// Free flight is kept inside the box given by the six boundary objects found in Awake.
		Vector3 pos = myTransform.position;
		pos.z = Mathf.Clamp(myTransform.position.z, spectateBoundsMinZ, spectateBoundsMaxZ);
		myTransform.position = pos;
		pos = myTransform.position;
		pos.x = Mathf.Clamp(myTransform.position.x, spectateBoundsMinX, spectateBoundsMaxX);
		myTransform.position = pos;
		pos = myTransform.position;
		pos.y = Mathf.Clamp(myTransform.position.y, spectateBoundsMinY, spectateBoundsMaxY);
		myTransform.position = pos;
	}
	public virtual void MousePan ()
	{
		//Calculate panning based on mouse
		myTransform.position += (right * panSpeed) * -mX * delta;
		myTransform.position += (up * panSpeed) * -mY * delta;
	}
	public virtual void MouseZoom ()
	{
		//Accelerate Zoom
		zoomSpeed += startZoomSpeed;
		
		//Calculate forward movement based on scrollwheel
		myTransform.position += (fwd * (zoomSpeed * (shiftSpeed + sprint))) * mouseWheel * delta;
	}
	public virtual void LerpFOV (float newFOV)
	{
		if(!playerWeapons)
			return;
		// The blend rate shrinks as scopePower grows: power 5 gives 19 per second, power 1 gives
		// 95. A scopePower of 0 divides by zero.
		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, newFOV, Time.deltaTime * (95/playerWeapons.scopePower));
	}
	
	
	//===================================
	//Misc functions
	//===================================
	
	
	//CAMERA CLIP AVOIDENCE SYSTEM
	public virtual ClipPlanePoints ClipPlaneAtNear(Vector3 pos)
	{
		var clipPlanePoints = new ClipPlanePoints();
		
		// Calculate the dimensions of the near clipping plane
		halfFOV = (cam.fieldOfView / 2) * Mathf.Deg2Rad;
		aspect = cam.aspect;
		nCP = cam.nearClipPlane;
		height = nCP * Mathf.Tan(halfFOV);
		width = height * aspect;
		
		// Bottom Right Point
		clipPlanePoints.LowerRight = pos + myTransform.right * width;
		clipPlanePoints.LowerRight -= myTransform.up * height;
		clipPlanePoints.LowerRight += myTransform.forward * nCP;
		
		// Bottom Left Point
		clipPlanePoints.LowerLeft = pos - myTransform.right * width;
		clipPlanePoints.LowerLeft -= myTransform.up * height;
		clipPlanePoints.LowerLeft += myTransform.forward * nCP;
		
		// Top Right Point
		clipPlanePoints.UpperRight = pos + myTransform.right * width;
		clipPlanePoints.UpperRight += myTransform.up * height;
		clipPlanePoints.UpperRight += myTransform.forward * nCP;
		
		// Top Left Point
		clipPlanePoints.UpperLeft = pos - myTransform.right * width;
		clipPlanePoints.UpperLeft += myTransform.up * height;
		clipPlanePoints.UpperLeft += myTransform.forward * nCP;
		
		return clipPlanePoints;
	}
	public static float ClampAngle (float angle, float min, float max)
	{
		// This wraps only one turn at each end before clamping. Inputs from -720 to 720 come out
		// in range.
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		// The angle is clamped to the given limits after one wrap at each end.
		return Mathf.Clamp(angle, min, max);
	}
	public virtual void Main ()
	{
		// This inverts layerMask only when Main is called.
		layerMask = ~layerMask;
	}
}
