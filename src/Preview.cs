/*
 * Shows one character model holding a chosen weapon, in a view drawn by its own camera. Settings
 * picks one of four models by team and version, and sets the animation and weapon parent that
 * SpawnPreviewWeapon then uses, so Settings must run first. SpawnPreviewWeapon swaps the weapon
 * copy, plays a matching pose and starts LerpCam to move the camera. lastType lets Enable replay
 * that after Disable. ResetPreview hides all four models, and SpinMe turns the chosen one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Preview : MonoBehaviour{
	
	public int team;
	public GameObject marine, marine2, insurgent, insurgent2;
	public Transform marinePreview, marine2Preview, insurgentPreview, insurgent2Preview;
	/// <summary>
	/// Model chosen by Settings; SpinMe, Enable and Disable act on it.
	/// </summary>
	Transform activePreview;
	/// <summary>
	/// Transform under the chosen model that the weapon copy is parented to.
	/// </summary>
	public Transform parentToUse;
	public GameObject currentWeaponPreivew;
	public Camera previewCam;
	public RenderTexture previewRTT;
	public bool isEnabled = true;
	private Animation _animation;	
	private Transform myTransform;
	
	private GameSetup gameSetup;
	
	
	public virtual void  Awake (){
		
		gameSetup = (GameSetup)GameObject.Find("Global").GetComponent(typeof(GameSetup));
		myTransform = (Transform)GetComponent(typeof(Transform));
	}
	
	/// <summary>
	/// Team 1 or 2 picks the marine or insurgent models, and version 0 or 1 picks the first or
	/// second of them. Any other version leaves the earlier choice in place. Models shown before
	/// are not hidden here; ResetPreview does that.
	/// </summary>
	public virtual void  Settings ( int t ,   int version  ){
		team = t;	
		if(team == 1){
			if(version == 0){
			marine.SetActiveRecursively(true);
			activePreview = marine.transform;
			_animation = (Animation)marine.GetComponent(typeof(Animation));
			parentToUse = marinePreview;
			}
			else if(version == 1){
			marine2.SetActiveRecursively(true);
			activePreview = marine2.transform;
			_animation = (Animation)marine2.GetComponent(typeof(Animation));
			parentToUse = marine2Preview;	
			}
		}
		else if(team == 2){
			if(version == 0){
			insurgent.SetActiveRecursively(true);
			activePreview = insurgent.transform;
			_animation = (Animation)insurgent.GetComponent(typeof(Animation));
			parentToUse = insurgentPreview;
			}
			else if(version == 1){		
			insurgent2.SetActiveRecursively(true);
			activePreview = insurgent2.transform;
			_animation = (Animation)insurgent2.GetComponent(typeof(Animation));
			parentToUse = insurgent2Preview;
			}
		}
		else{
			Debug.Log("Not sure wat do on preview?");
		}
	}
	
	public virtual void  SpawnPreviewWeapon ( GameObject weapon ,   int type  ){		
		lastType = type;
		
		// Only one weapon copy exists at a time: the old one is destroyed before the new one is
		// made.
		if(currentWeaponPreivew)
			Destroy(currentWeaponPreivew);
		
		currentWeaponPreivew = (GameObject)GameObject.Instantiate(weapon, myTransform.position, myTransform.rotation);
		currentWeaponPreivew.transform.parent = parentToUse;
		// The chained assignment zeroes both local position and local rotation, so the weapon sits
		// exactly on the parent transform.
		currentWeaponPreivew.transform.localPosition = currentWeaponPreivew.transform.localEulerAngles = Vector3.zero;
		
		// Each type pairs a pose with a camera target of field of view, height and pitch; a type
		// outside 0 to 5 keeps the old pose and camera.
		if(type == 0){
			_animation.Play("StandingIdle");
			StartCoroutine(LerpCam(20, 0.5f, 0));
		}
		else if(type == 1){
			_animation.Play("StandingIdlePistol");
			StartCoroutine(LerpCam(13, 0.375f, 0));			
		}
		else if(type == 2){
			_animation.Play("GrenadeHold");
			StartCoroutine(LerpCam(13, 0.275f, 0));
		}
		else if(type == 3){
			_animation.Play("StandingShield");	
			StartCoroutine(LerpCam(25, 1.6f, 14));
		}
		else if(type == 4){
			_animation.Play("ClaymoreHold");
			StartCoroutine(LerpCam(18, 0.65f, 0));
		}
		else if(type == 5){
			_animation.Play("SupplyBoxHold");
			StartCoroutine(LerpCam(18, 1.8f, 14));
		}
		
		// All four models are turned back to y 180, so any spin from SpinMe is undone with each
		// new weapon.
		var _marineAngles = marine.transform.localEulerAngles;
		_marineAngles.y = 180;
		marine.transform.localEulerAngles = _marineAngles;
		var _insurgentAngles = insurgent.transform.localEulerAngles;
		_insurgentAngles.y = 180;
		insurgent.transform.localEulerAngles = _insurgentAngles;
		var _marine2Angles = marine2.transform.localEulerAngles;
		_marine2Angles.y = 180;
		marine2.transform.localEulerAngles = _marine2Angles;
		var _insurgent2Angles = insurgent2.transform.localEulerAngles;
		_insurgent2Angles.y = 180;
		insurgent2.transform.localEulerAngles = _insurgent2Angles;
	}
	
	public virtual void  SpinMe ( float dir  ){
		var _angles = activePreview.localEulerAngles;
		// Each call turns by -5 times dir degrees: dir 1 lowers y by 5, and dir -1 raises it by 5.
		_angles.y = activePreview.localEulerAngles.y + (dir * -1 * 5);
		activePreview.localEulerAngles = _angles;
	}
	
	public virtual IEnumerator  LerpCam ( float newFOV ,   float newY ,   float newX  ){
		// Calls wait on lerping, so only one camera move runs at a time and a later one starts
		// from where the earlier one ended.
		while(lerping)
			yield return null;
		
		lerping = true;
		while(true){
			// Each frame closes a share of the remaining gap: at 60 fps the field of view moves
			// about 8% (deltaTime * 5), and height and pitch move about 25% (deltaTime * 15).
			previewCam.fieldOfView = Mathf.Lerp(previewCam.fieldOfView, newFOV, Time.deltaTime * 5);
			var camPosition = previewCam.transform.localPosition;			
			camPosition.y = Mathf.Lerp(previewCam.transform.localPosition.y, newY, Time.deltaTime * 15);
			previewCam.transform.localPosition = camPosition;		
			var camAngles = previewCam.transform.localEulerAngles;			
			camAngles.x = Mathf.Lerp(previewCam.transform.localEulerAngles.x, newX, Time.deltaTime * 15);
			previewCam.transform.localEulerAngles = camAngles;
			// Once all three values are within 0.015 of their targets, they are set to the targets
			// exactly and the loop ends.
			if(Mathf.Abs(previewCam.fieldOfView - newFOV) < 0.015f && Mathf.Abs(previewCam.transform.localEulerAngles.x - newX) < 0.015f && Mathf.Abs(previewCam.transform.localPosition.y - newY) < 0.015f){
				previewCam.fieldOfView = newFOV;
				var finalPosition = previewCam.transform.localPosition;
				finalPosition.y = newY;
				previewCam.transform.localPosition = finalPosition;
				var finalAngles = previewCam.transform.localEulerAngles;
				finalAngles.x = newX;
				previewCam.transform.localEulerAngles = finalAngles;
				break;
			}
			yield return null;
		}
		
		lerping = false;
	}
	
	public virtual void  Enable (){
		previewCam.enabled = true;
		activePreview.gameObject.active = true;
		currentWeaponPreivew.gameObject.active = true;	
		isEnabled = true;
		// Respawning with lastType replays the pose and camera move the preview had before
		// Disable.
		SpawnPreviewWeapon(currentWeaponPreivew, lastType);
	}
	public virtual void  Disable (){
		previewCam.enabled = false;
		activePreview.gameObject.active = false;
		currentWeaponPreivew.gameObject.active = false;			
		isEnabled = false;	
	}

	private int lastType;
	private bool lerping;
	public virtual void  ResetPreview (){
		marine.SetActiveRecursively(false);
		marine2.SetActiveRecursively(false);
		insurgent.SetActiveRecursively(false);
		insurgent2.SetActiveRecursively(false);
	}
	
	public virtual void  Main (){}
	
}
