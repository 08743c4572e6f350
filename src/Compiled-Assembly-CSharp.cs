/*
 * Three of the scene components here are driven by Unity callbacks and coroutines; a fourth is an
 * empty marker and the last class only holds counters. Skidmarks keeps a fixed ring of track
 * sections: AddSkidMark writes one point and links it to the previous point of its strip, and
 * LateUpdate rebuilds the whole mesh from the ring at most once per frame, only after a new mark.
 * ADCamera draws one button per HotSpot found in the scene and flies to the chosen one in a
 * coroutine, first moving, then turning. BaseAI runs zombie logic on the Photon master client,
 * which streams position and rotation to other clients that smooth towards them.
 * UpdateAchievementWeapons is a serializable set of integer counters that start at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Debug=UnityEngine.Debug;
using Random=UnityEngine.Random;
using Component=UnityEngine.Component;
using Object=UnityEngine.Object;
using String=System.String;
[System.Serializable]
/// <summary>
///  Renders skid marks.
///  Skidmarks are drawn in world coordinates.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Skidmarks : MonoBehaviour {
    /// <summary>
    /// Sets the ring size in Awake; once the ring is full, each new mark overwrites the oldest
    /// slot.
    /// </summary>
    public int maxMarks = 1024;
    /// <summary>
    /// Each point is lifted this far along its surface normal, so a normal of (0,1,0) raises it by
    /// 0.02.
    /// </summary>
    public float groundOffset = 0.02f;
    public float minDistance = 0.1f;
	private int indexShift;
	/// <summary>
	/// Counts every mark ever added and never wraps; the slot is numMarks % maxMarks, and these
	/// running totals are the indices handed back to callers.
	/// </summary>
	private int numMarks;
	private markSection[] skidmarks;
	/// <summary>
	/// Dirty flag set by AddSkidMark and cleared by LateUpdate, so the mesh is rebuilt only in
	/// frames that added marks.
	/// </summary>
	private bool updated;
	public virtual void  Awake (){
		// Every section is created up front so that AddSkidMark only overwrites fields and never
		// allocates.
		skidmarks = new markSection[maxMarks];
		for (int i = 0; i < maxMarks; i++)
			skidmarks[i] = new markSection();
		MeshFilter mf =  GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (mf.mesh==null) mf.mesh = new Mesh();
	}
	/// <summary>
	/// Returns the running index of the new point, which the caller passes back as lastIndex for
	/// the next point of the same strip; -1 starts a new strip. For example, a call with -1 returns
	/// 0, then a call with 0 returns 1 and forms the first quad.
	/// </summary>
	public virtual int AddSkidMark ( Vector3  pos ,   Vector3  normal ,   float  intensity ,   float  width ,   int  lastIndex  ){
		// Written as a negated test so that NaN, which fails every comparison, is also set to 1.
		if (!(intensity<=1)) intensity = 1.0F;
		// A negative intensity adds nothing and returns -1, so the caller's next point starts a
		// new strip.
		if (intensity<0) return -1;
        
		// With maxMarks 1024 and numMarks 1030, this writes slot 6.
		int currentIndex = numMarks%maxMarks;
		markSection curr = skidmarks[currentIndex];
		curr.pos = pos + normal * groundOffset;
		curr.normal = normal;
		curr.intensity = intensity;
		curr.lastIndex = lastIndex;
        
		//Find tangent using last position
		if (lastIndex!=-1){
			markSection last = skidmarks[lastIndex%maxMarks];
			Vector3 dir = (curr.pos-last.pos);
			// The edge direction is perpendicular to both the travel direction and the normal. If
			// the point equals the previous one, the cross product is zero and both edges collapse
			// onto pos.
			Vector3 tangent = Vector3.Cross(dir,normal).normalized;
			// The width is split evenly, so a width of 0.3 puts each edge 0.15 from the centre.
			curr.posl = curr.pos + tangent * width*0.5F;
			curr.posr = curr.pos - tangent * width*0.5F;
			curr.tangent = new Vector4(tangent.x,tangent.y,tangent.z,1);
			// The first point of a strip has no direction of its own, so it borrows the tangent from
			// the second point and sets its edges about its own position. This lets the first quad
			// have width and length.
			if (last.lastIndex==-1) {
				last.tangent = curr.tangent;
				last.posl = last.pos + tangent * width*0.5F;
				last.posr = last.pos - tangent * width*0.5F;
			}
		}

		numMarks++;
		updated = true;
		// numMarks has already been advanced, so this is the running index of the slot just
		// written.
		return numMarks-1;
	}
	
	//Alpha fade
	public virtual void  LateUpdate (){
		
		if (!updated) return;
		updated = false;
		
		//set the mesh
		MeshFilter mf =  GetComponent(typeof(MeshFilter)) as MeshFilter;
		Mesh mesh = mf.mesh;
		// Clearing first lets arrays of a different length be assigned without the old triangle
		// list indexing past the new vertices.
		mesh.Clear();
		
		//Count the number of segments we need to render
		//Won't be maxMarks at the beginning and end of a game
		int nr = 0;
		// Only slots that have been written are visited: min(numMarks, maxMarks) of them.
		for (int i = 0;i<numMarks&&i<maxMarks;i++){
			// A slot makes a quad only if it links to a previous point that has not yet been
			// overwritten. With numMarks 1100 and maxMarks 1024, lastIndex must be above 76.
			if (skidmarks[i].lastIndex!=-1 && skidmarks[i].lastIndex>numMarks-maxMarks){
				nr++;
			}
		}
		
		
		// Each quad takes four vertices and two triangles of three indices.
		Vector3[] verts = new Vector3[nr*4];
		Vector3[] normals = new Vector3[nr*4];
		Vector4[] tangents = new Vector4[nr*4];
		Color[] colors = new Color[nr*4];
		Vector2[] uvs = new Vector2[nr*4];
		int[] tris = new int[nr*6];
		// The count is reused as the write cursor, so this loop must use the same test as the
		// counting loop or the arrays will not match.
		nr = 0;

		for (int i = 0;i<numMarks&&i<maxMarks;i++){
			if (skidmarks[i].lastIndex!=-1 && skidmarks[i].lastIndex>numMarks-maxMarks){
				markSection curr = skidmarks[i];
				markSection last = skidmarks[curr.lastIndex%maxMarks];
				verts[nr*4+0] = last.posl;
				verts[nr*4+1] = last.posr;
				verts[nr*4+2]= curr.posl;
				verts[nr*4+3]= curr.posr;
				normals[nr*4+0] = last.normal;
				normals[nr*4+1] = last.normal;
				normals[nr*4+2] = curr.normal;
				normals[nr*4+3] = curr.normal;
				tangents[nr*4+0] = last.tangent;
				tangents[nr*4+1] = last.tangent;
				tangents[nr*4+2] = curr.tangent;
				tangents[nr*4+3] = curr.tangent;

				// Alpha rises from 0 at the oldest live index to 1 halfway through the window,
				// clamped. With numMarks 2048 and maxMarks 1024, lastIndex 1024 gives 0, 1280
				// gives 0.5, and 1536 or later gives 1. Before the ring fills, the range is
				// negative and every mark is fully opaque.
				float intensity = Mathf.InverseLerp(numMarks-maxMarks,numMarks-maxMarks/2,curr.lastIndex);
				// The colour is always black; only alpha carries the strength and the fade.
				colors[nr*4+0] = new Color(0,0,0,last.intensity * intensity);
				colors[nr*4+1] = new Color(0,0,0,last.intensity * intensity);
				colors[nr*4+2] = new Color(0,0,0,curr.intensity * intensity);
				colors[nr*4+3] = new Color(0,0,0,curr.intensity * intensity);
				// U runs across the strip and V runs from the previous point (0) to the current
				// one (1).
				uvs[nr*4+0]=new Vector2(0,0);
				uvs[nr*4+1]=new Vector2(1,0);
				uvs[nr*4+2]=new Vector2(0,1);
				uvs[nr*4+3]=new Vector2(1,1);
				// Indices are written out of order so the triangles are (0,2,1) and (2,3,1), which
				// fixes their winding.
				tris[nr*6+0]=nr*4+0;
				tris[nr*6+2]=nr*4+1;
				tris[nr*6+1]=nr*4+2;
				tris[nr*6+3]=nr*4+2;
				tris[nr*6+5]=nr*4+1;
				tris[nr*6+4]=nr*4+3;
				nr++;
			}
		}
		
		// Vertices are assigned before triangles, so every triangle index already refers to an
		// existing vertex.
		mesh.vertices = verts;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = tris;
		mesh.colors = colors;
		mesh.uv = uvs;
	}
	public virtual void Main (){}
}
[System.Serializable]
public class ADCamera : MonoBehaviour {
    /// <summary>
    /// Filled in Awake from every HotSpot in the scene; button i flies to hotSpots[i] in the order
    /// that search returns.
    /// </summary>
    public HotSpot[] hotSpots;
    private Transform myTransform;
    private bool flying;
	public ADCamera (){}
	public virtual void  Awake (){
		myTransform = (Transform)GetComponent(typeof(Transform));
		hotSpots = (HotSpot[]) Object.FindObjectsOfType(typeof(HotSpot));
	}
	public virtual void  OnGUI (){
		// No buttons are drawn during a flight, so a second FlyToSpot cannot start on top of the
		// first.
		if(flying == true) 
			return;
		for(int i = 0; i < (hotSpots.Length); i++)
		{
			if(GUILayout.Button("Hot Spot " + i)) 
				StartCoroutine_Auto(FlyToSpot(i));
		}
		
		
	}
	public virtual IEnumerator  FlyToSpot ( int  i  ){
		flying = true;
		while (true) {
			// Moves 1 unit per frame, so the speed depends on frame rate. MoveTowards lands
			// exactly on the target once it is within 1, which lets the axis checks below end the
			// loop.
			myTransform.position = Vector3.MoveTowards(myTransform.position, hotSpots[i].transform.position, 1);
            if (Mathf.Approximately(myTransform.position.x, hotSpots[i].transform.position.x))
            if (Mathf.Approximately(myTransform.position.y, hotSpots[i].transform.position.y))
            if (Mathf.Approximately(myTransform.position.z, hotSpots[i].transform.position.z)) {
                break;
            }
			yield return null;
            
		}
		while (true) {
			// The rotation turns at 5 degrees per frame and stops once every Euler angle is within
			// 0.01 of the target, measured round the circle (359.999 is next to 0).
			myTransform.rotation = Quaternion.RotateTowards(myTransform.rotation, hotSpots[i].transform.rotation, 5);
            if (!(Mathf.Abs(Mathf.DeltaAngle(myTransform.eulerAngles.x, hotSpots[i].transform.eulerAngles.x)) >= 0.01f))
            if (!(Mathf.Abs(Mathf.DeltaAngle(myTransform.eulerAngles.y, hotSpots[i].transform.eulerAngles.y)) >= 0.01f))
            if (!(Mathf.Abs(Mathf.DeltaAngle(myTransform.eulerAngles.z, hotSpots[i].transform.eulerAngles.z)) >= 0.01f)) {
                break;
            }
			yield return null;
            
		}
		// Buttons come back only after both the move and the turn have finished.
		flying = false;
		Debug.Log("Arrived At Position");
	
	}
	public virtual void Main (){}
}
/// <summary>
/// Marker with empty callbacks; ADCamera finds these by type and uses only their transforms.
/// </summary>
[System.Serializable]
public class HotSpot : MonoBehaviour {
	public HotSpot (){}
	public virtual void  Start (){}
	public virtual void  Update (){}
	public virtual void Main (){}
}
[System.Serializable]
//Individual control of a zombie
public class BaseAI : MonoBehaviour {
    public bool waitingForUpdate = false;
    public Transform attackTarget = null;
    public Health attackTargetHealth;
    public float damage = 20.0f;
    public float attackRange = 3.0f;
    public float visionRange = 15.0f;
    public int passedCheckpoints=0;
	private PhotonView photonView;
    private Animation myAnimation;
    private Transform myTransform;
    private Vector3 _previousPosition;
    private bool crawler;
    private bool runner;
    private NavMeshAgent navMeshAgent;
	public ZombieManager zombieManager;
    /// <summary>
    /// Last pose received from the master; it stays at the origin until the first update arrives.
    /// </summary>
    Vector3 destPlayerPos = Vector3.zero;
    private Quaternion destPlayerRot = Quaternion.identity;
    /// <summary>
    /// True on non-master clients while the Smooth coroutine runs; it also stops a second Smooth
    /// from starting.
    /// </summary>
    private bool shouldSmooth;
	public virtual void  Awake (){
        photonView = PhotonView.Get(this);
        myTransform = (Transform)GetComponent(typeof(Transform));
        _previousPosition = myTransform.position;
        myAnimation = (Animation)GetComponent(typeof(Animation));
        navMeshAgent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
		zombieManager = (ZombieManager)FindObjectOfType(typeof(ZombieManager));
		//Masterclient is in control of logic
	}
	public virtual void  Start (){
		// Attack and standUp play on layer 1, above the walking clips on layer 0.
		myAnimation["walk"].speed = 1.45f;
		myAnimation["shamble"].speed = 6.0f;
		myAnimation["crawl"].speed = 1.0f;
		
		myAnimation["attack1"].layer = 1;
		myAnimation["attack2"].layer = 1;
		
		
		myAnimation["standUp"].layer = 1;
		
		
		
		// Only the master picks the zombie type and starts the AI loop, but every client asks the
		// master for the type so that its animations match.
		if (PhotonNetwork.isMasterClient)
			StartCoroutine_Auto(Init());
		photonView.RPC("AskForMobInfo",PhotonTargets.MasterClient);
		
		RefreshControl();
		
		
		
	}
	public virtual IEnumerator  Init (){
		// A value of 0.5 or more gives a runner, 0.1 or less a crawler, and anything else a normal
		// zombie; 0.07, for example, gives speed 1.2 and height 0.5.
		float randomRunner = Random.value;
		if (randomRunner>=0.50f){
			navMeshAgent.speed = 9.5f;
			crawler = false;
			runner = true;
		}
		else if (randomRunner<=0.10f){
			navMeshAgent.speed = 1.2f;
			navMeshAgent.height = 0.5f;
			runner = false;
			crawler = true;
		}
		else{
			runner = false;
			crawler = false;
            //Just a random zombie, normal speed
			navMeshAgent.speed = 2.0f;
		}
		
		// The agent keeps planning but does not move the body while standUp plays, then it is
		// released.
		navMeshAgent.updatePosition = false;
		PlayAnimationRPC("standUp");
		yield return new WaitForSeconds(myAnimation["standUp"].length);
		
        navMeshAgent.updatePosition = true;

		zombieManager.Request(new ActionRequest(this,AIAction.PathfindingUpdate));
		
		StartCoroutine_Auto(SlowUpdate());
	}
	public virtual void  RequestNewPosition (){
		// Asks the manager for a fresh pathfinding target, as Init does once the zombie stands up.
		zombieManager.Request(new ActionRequest(this,AIAction.PathfindingUpdate));
	}
	/// <summary>
	/// May run again as control changes. On the master it clears the flag, so a running Smooth
	/// exits on its next frame; on other clients it starts Smooth only if it is not already
	/// running.
	/// </summary>
	public virtual void  RefreshControl (){
		if(PhotonNetwork.isMasterClient)
			shouldSmooth = false;
		else if(!shouldSmooth){
			shouldSmooth = true;
			StartCoroutine_Auto(Smooth());
		}
	}
	[RPC]
	public virtual void  UpdateInfo ( float  speed ,   bool  _crawler ,   bool  _runner  ){
        navMeshAgent.speed = speed;
		crawler = _crawler;
		runner = _runner;
	}
	[RPC]
	public virtual void  AskForMobInfo ( PhotonMessageInfo  info  ){
		// Replies only to the client that asked.
		photonView.RPC("UpdateInfo",info.sender, navMeshAgent.speed, crawler, runner);
	}
	public virtual IEnumerator  SlowUpdate (){
		while (true){
			// With a target, or within 2 units of the destination, it asks for a new path;
			// otherwise it looks for a target. The random wait of 0 to 1 second spreads requests
			// out.
			if (attackTarget!=null || navMeshAgent.remainingDistance < 2.0f){
			
			
				//Pathfind again in a random amount of time
				zombieManager.Request(new ActionRequest(this,AIAction.PathfindingUpdate));
			}
			else{
				zombieManager.Request(new ActionRequest(this,AIAction.CheckForAttackTarget));
			}
			yield return new WaitForSeconds(Random.value);
		}
	}
	
	//Update Animations if we aren't standing still
	public virtual void  FixedUpdate (){
        // The master moves the zombie; a client animates the moves it smooths in.
        if (!PhotonNetwork.isMasterClient && !shouldSmooth)
            return;

        Vector3 curMove = myTransform.position - _previousPosition;
		//Convert to localspace
		Vector3 localMove = myTransform.InverseTransformDirection(curMove).normalized;
		
		Debug.DrawLine(myTransform.position,myTransform.position+curMove.normalized,Color.red);
		
		// localMove is normalized, so its length is 1 or 0: forward movement picks a clip by type,
		// only no movement at all plays idle, and backward or sideways movement keeps the current
		// clip.
		if (localMove.z>0.01f){
			if (runner)
				myAnimation.CrossFade("shamble");
			else if (crawler)
				myAnimation.CrossFade("crawl");
			else
				myAnimation.CrossFade("walk");
		}
		else if(localMove.magnitude <= 0.1f){
            myAnimation.CrossFade("idle");
		}
		_previousPosition = myTransform.position;
	}
	
	public virtual void  SetPathfindingTarget ( Vector3  targetPosition  ){
		//Adjust to nearest point on navmesh near position
	
		navMeshAgent.SetDestination(targetPosition);
	}
	public virtual void  SetAttackTarget ( GameObject  newTarget  ){
		// Attack later reads the dead flag of the Health component cached here.
		attackTarget = newTarget.transform;
		attackTargetHealth = (Health)attackTarget.GetComponent(typeof(Health));
	}
	
	public virtual IEnumerator  Attack (){
		// A dead or missing target is dropped, so SlowUpdate goes back to looking for one.
		if (attackTargetHealth.dead || attackTarget == null){
			attackTarget = null;
			yield break;
		}
		//Not attacking if we're not looking at them
		if (Vector3.Angle(attackTarget.position - myTransform.position, myTransform.forward) < 35.0f){
			// The integer upper bound is exclusive, so this gives 1 or 2, matching attack1 and
			// attack2.
			int attackVariation = Random.Range(1,3);
			PlayAnimationRPC("attack"+attackVariation);
			// The body holds still during the swing: damage lands at the midpoint and movement
			// resumes at the end.
			navMeshAgent.updatePosition = false;
			//Attack halfway
			yield return new WaitForSeconds(myAnimation["attack"+attackVariation].length/2.0f);
				attackTargetHealth.ApplyDamage(damage,transform,"Zombie",10,true);
			
			//Wait for finish
			yield return new WaitForSeconds(myAnimation["attack"+attackVariation].length/2.0f);
            navMeshAgent.updatePosition = true;
		}
	}
	public virtual void  Death (){
		zombieManager.RemoveZombie(this);
		// Leaves the manager locally, then the master destroys the networked object for everyone.
		photonView.RPC("NetworkedDestruction",PhotonTargets.MasterClient);
	}
	[RPC]
	public virtual void  NetworkedDestruction (){
		PhotonNetwork.Destroy(gameObject);
	}
	public virtual void  PlayAnimationRPC ( string  animName  ){
		// Plays on all clients, the sender included.
		photonView.RPC("PlayAnimation",PhotonTargets.All,animName);
	}
	[RPC]
	public virtual void  PlayAnimation ( string  animName  ){
		myAnimation.Play(animName);
	}
    //Syncing
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
            if (stream.isWriting)
            {
                //We own this player: send the others our data
                stream.SendNext(myTransform.position);
                // The receiving side reads position then rotation, so both sides must keep this
                // order.
                stream.SendNext(myTransform.rotation);

            }
            else
            {
                //Network player, receive data
                destPlayerPos= (Vector3)stream.ReceiveNext();
				destPlayerRot = (Quaternion)stream.ReceiveNext();
            }
    }
	public virtual IEnumerator  Smooth (){
			while(shouldSmooth){
				// Each frame closes a deltaTime × 10 share of the remaining gap, so at 60 fps that
				// is about a sixth of it.
				myTransform.position = Vector3.Lerp(myTransform.position, destPlayerPos, Time.deltaTime *10);
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation,destPlayerRot,Time.deltaTime *10);
				yield return null;


			}
	}
	public virtual void Main (){}
}
/// <summary>
/// Plain serializable data with no behaviour; every counter starts at zero.
/// </summary>
[System.Serializable]
public class UpdateAchievementWeapons {
    public int freefall = 0;
    public int marathon = 0;
    public int tea_bagger = 0;

    public int head_streak = 0;
    public int kill_streak = 0;
    public int captures = 0;
    public int destroys = 0;
    public int m4a1 = 0;
    public int rpk = 0;
    public int barret50cal = 0;
    public int m1014 = 0;
    public int ak47 = 0;
    public int _870mcs = 0;
    public int m16 = 0;
    public int mk18mod0 = 0;
    public int mp5 = 0;
    public int riot_shield = 0;
    public int aug = 0;
    public int famas = 0;
    public int fnspr_a4 = 0;
    public int g3 = 0;
    public int l85_a1 = 0;
    public int m79 = 0;
    public int m249 = 0;
    public int msg90 = 0;
    public int p90 = 0;
    public int m9 = 0;
    public int g22 = 0;
    public int desert_eagle = 0;
    public int g18 = 0;
    public int ingram = 0;
    public int ingram_silencer = 0;
    public int shorty = 0;
    public int frag = 0;
    public int smoke = 0;
    public int c4 = 0;
    public int claymore = 0;
    public int ammo = 0;
    public int health = 0;
}
