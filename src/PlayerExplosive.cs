using System;

using UnityEngine;
using System.Collections;

[Serializable]
public class PlayerExplosive : MonoBehaviour
{
	// PUBLIC VARS
	public string owner;
	public int team;
	public ExplosiveType _explosiveType;
	public GameObject explosive;
	public float timer;
	public float damage;
	public float radius;
	public float force;
	public float startTime;
	public AudioClip popSound;
	public bool castParticles;
	public bool cook;
	public bool sticky;
	public bool cone;
	public bool canDisarm;
	public bool velocityImpactSound;
	public PlayerWeapons playerWeapons;
	public PlayerControl playerControl;
	public UnityScript.Lang.Array laserArray = new UnityScript.Lang.Array();
	
	// PRIVATE VARS
	private ParticleEmitter[] sparks;
	private Vector3 destPos;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	private int layerMask = 33280;
	private int radialLayerMask = 64000;
	private bool hasTrail;
	private bool motion;
	private bool detonating;
	private bool localPlayer;
	private PlaySound playSound;
	private GameParticles gameParticles;
	private GameDecals gameDecals;
	private GameObject explosionMark;
	private PlayerHUD playerHud;
	private GameObject bloodParticle;
	
	// NETWORK
	public PhotonView photonView;
	
	public void Awake()
	{
		bloodParticle = (GameObject)Resources.Load("particle_blood_1");
		explosionMark = (GameObject)Resources.Load("ExplosionMark");
		
		if(GameObject.Find("Global"))
		{
			gameParticles = GameObject.Find("Global").GetComponent<GameParticles>();
			gameDecals = GameObject.Find("Global").GetComponent<GameDecals>();
			playerHud = Camera.main.GetComponent<PlayerHUD>();
		}
		
		if(velocityImpactSound)	
			playSound = gameObject.GetComponent<PlaySound>(); // play a sound when a thrown object contacts a surface, this is made specifically for the SmokeCanisters
		
		myTransform = transform.GetComponent<Transform>();
		myRigidbody = transform.GetComponent<Rigidbody>();
		
		// if this explosive has a trail on it like the fire dynamite, detach it upon exploding
		if(myTransform.Find("Trail"))
		{
			hasTrail = true;
		}
		
		photonView = PhotonView.Get(this);
		
		startTime = Time.time;
	}

	public IEnumerator Start()
	{
		localPlayer = photonView.isMine;
		
		// smooth out remote player connections
		if(!localPlayer)
		{
			StartCoroutine(Smooth());
		}
		else
		{
			// timed explosive enabled, so do that countdown
			if(_explosiveType == ExplosiveType.Timed)
			{
				// Count down only the time left, since the timer is taken to run from Awake and
				// any frames spent before Start are subtracted first.
				timer -= Time.time - startTime;
				StartCoroutine(StartTimer());
			}
			// else wait for input to detonate
			else if(_explosiveType == ExplosiveType.Input)
			{
				StartCoroutine(WaitForInput());
			}
			// else the explosive is in motion after 3 seconds
			else if(_explosiveType == ExplosiveType.Motion)
			{
				// Motion explosives stay physical for three seconds so they can settle before they
				// are frozen and armed.
				yield return new WaitForSeconds(3f);
				motion = true;
				
				myRigidbody.isKinematic = true;
			}
			
			else if(_explosiveType == ExplosiveType.Smoke)
			{
				StartCoroutine(DelaySmoke());
			}
			
			yield return null;

			// Buffered so players who join later still get the owner's rotation applied to their
			// copy.
			photonView.RPC("SetDefaultRotation", PhotonTargets.OthersBuffered, myTransform.rotation);
		}
	}

	[RPC]
	public void SetDefaultRotation(Quaternion dRot)
	{
		myTransform.rotation = dRot;
	}
	
	public IEnumerator StartTimer()
	{
		while (timer > 0)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		
		StartCoroutine(Detonate(0));
	}
	
	public IEnumerator WaitForInput()
	{
		while(true)
		{
			if(playerControl.fd)
			{
				float hitTime = Time.time;
				// Skip a frame so the same press that started the wait is not counted as the
				// second press.
				yield return null;
				// A second press has to arrive within one second of the first, otherwise the loop
				// goes back to waiting for a new first press.
				while (Time.time - hitTime < 1)
				{
					if(playerControl.fd)
					{
						playerHud.helperText = String.Empty;
						StartCoroutine(Detonate(0.25f));
						yield break;
					}
					yield return null;
				}
			}
			yield return null;
		}
	}
	
	public IEnumerator DelaySmoke()
	{
		yield return new WaitForSeconds(1.5f);
		// Sent to everyone so every client shows the smoke: on after 1.5 s, off after another 20
		// s, then the object is removed 10 s later.
		photonView.RPC("Smoke", PhotonTargets.All, true);
		yield return new WaitForSeconds(20);
		photonView.RPC("Smoke", PhotonTargets.All, false);	
		yield return new WaitForSeconds(10);
		PhotonNetwork.Destroy(gameObject);
	}
	
	[RPC]
	public void Smoke(bool go)
	{
		ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
		AudioSource audioSource = particle.GetComponent<AudioSource>();
		
		if(go)
		{
			// Pop needs playSound, which Awake only sets when velocityImpactSound is true.
			Pop();
			
			// Only teams 1 and 2 get a colour; any other team keeps the particle system's own
			// start colour.
			if(team == 1)
				particle.startColor = new Color(0.058f, 0.4509f, 0);
			if(team == 2)
				particle.startColor = new Color(0.9607f, 0.431f, 0);
				
			particle.Play();
			audioSource.Play();
		}
		else
		{
			particle.Stop();
		}
	}
	
	public void Pop()
	{
		sparks = new ParticleEmitter[2];
		sparks[0] = myTransform.Find("spark_big").GetComponent<ParticleEmitter>();
		sparks[1] = myTransform.Find("spark_big/spark_small").GetComponent<ParticleEmitter>();
		
		playSound.PlayThis(popSound);
		
		for(int i = 0; i < sparks.Length; i++)
		{
			sparks[i].Emit();
		}	
		
	}
	
	public IEnumerator Detonate(float delay)
	{
		// Guards against timer, input, impact and prediction all calling this at once, so it
		// explodes once only.
		if(detonating)
			yield break;
		
		detonating = true;
		
		if(delay > 0)
			yield return new WaitForSeconds(delay);
		
		if(castParticles)
			CastParticleSystems();
		
		// Wait one frame after casting particles before sending the explosion.
		yield return null;
		
		photonView.RPC("Explode", PhotonTargets.All);
		
		// Explosives that have become motion-armed deal cone damage; all others deal radial
		// damage.
		if(motion)
		{
			DoConeDamage();
		}
		else
		{
			StartCoroutine(DoRadialDamage());
		}
	}
	
	[RPC]
	public void Explode()
	{
		foreach(GameObject laser in laserArray)
		{
			Destroy(laser);
		}
		Instantiate(explosive, myTransform.position, Quaternion.identity);
	}
	
	public void CastParticleSystems()
	{
		RaycastHit hit;
		
		// get the surface type of the explosive, ground detection only really for offline
		if(Physics.Raycast(myTransform.position + Vector3.up, -Vector3.up, out hit, 5, radialLayerMask))
		{
			Debug.Log(hit.collider.tag);
			GameObject particleToCast = gameParticles.FindExplosionSurface(hit.collider.tag);
			Material decalToCast = gameDecals.FindExplosionSurface(hit.collider.tag);

			Quaternion particleRotation = Quaternion.FromToRotation(myTransform.up, hit.normal) * myTransform.rotation;
			
			// instantiate particle over the network
			if(particleToCast != null)
			{
				GameObject particleSystem = PhotonNetwork.Instantiate(particleToCast.name, hit.point, particleRotation, 0);
				// Parent the effect to the surface that was hit so it moves with it.
				particleSystem.transform.parent = hit.collider.transform;
			}
			
			// spawn a decal
			if(decalToCast != null)
			{
				BulletMarks decalSystem = ((GameObject)Instantiate(explosionMark, hit.point, Quaternion.FromToRotation(Vector3.forward, -hit.normal))).GetComponent<BulletMarks>();
				decalSystem.GenerateDecal(decalToCast, hit.collider.gameObject);
			}
		}
	}

	public IEnumerator DoRadialDamage()
	{
		// disable self so we don't detonate ourself
		if(myTransform.collider)
			myTransform.collider.enabled = false;
		
		// Wait one frame after disabling the collider so the overlap query no longer finds it.
		yield return null;
		
		Collider[] colliders = Physics.OverlapSphere(myTransform.position, radius, radialLayerMask);

		for (int i = 0; i < colliders.Length; i++) 
		{
			if(!CheckLOS(colliders[i].transform, colliders[i].transform.root, 360))
				continue;
			
			Health health = colliders[i].transform.root.GetComponent<Health>();
			Rigidbody rigid = colliders[i].GetComponent<Rigidbody>();
			
			if(health || rigid) 
			{
				// very simple, good at the moment
				if(colliders[i].tag == "Flesh")
					PhotonNetwork.Instantiate(bloodParticle.name, colliders[i].transform.position, colliders[i].transform.rotation, 0);
				
				float distance = (myTransform.position - colliders[i].transform.position).magnitude;
				// Linear falloff from the blast centre: with radius 10, a target 4 away gets 1 -
				// 0.4 = 0.6 of the damage and force; a collider reaching in from beyond gets none.
				float finalDamage = Mathf.Max(0, 1 - (distance / radius));
				
				// Enemies are always damaged; team-mates only when friendly fire is not ignored.
				if (health && team != health.team) 
				{
					health.ApplyExplosionDamage(damage * finalDamage, myTransform, owner, force);
				}
				else if (health && !health.ignoreFriendlyFire) 
				{
					health.ApplyExplosionDamage(damage * finalDamage, myTransform, owner, force);
			 	}
			 	// always allow the owner to damage themselves
			 	else if(owner == colliders[i].gameObject.name || owner == colliders[i].transform.root.gameObject.name)
					health.ApplyExplosionDamage(damage * finalDamage, myTransform, owner, force);
				
				if(rigid)
				{
					// The push points away from the blast and scales with distance from the
					// centre; ForceMode.VelocityChange ignores mass.
					rigid.AddForce((rigid.transform.position - myTransform.position) *force * finalDamage,ForceMode.VelocityChange);
				}
			}
		}

		// Message explosives are removed locally on each client; all others are removed across the
		// network.
		if(_explosiveType == ExplosiveType.Message)
		{
			photonView.RPC("NetworkDestroy", PhotonTargets.All);	
		}
		else
		{
			photonView.RPC("OwnerDestroy", PhotonTargets.All);
		}
	}
	
	[RPC]
	public void OwnerDestroy()
	{
		// The owner (the master for a scene object) clears ALL the RPCs for this explosive, clearing
		// up some bandwidth, and destroys the networked object; every client destroys its local one.
		if (photonView.isMine)
		{
			PhotonNetwork.RemoveRPCs(photonView);
			PhotonNetwork.Destroy(gameObject);
		}
		Destroy(gameObject);

	}
	
	[RPC]
	public void NetworkDestroy()
	{
		if(hasTrail)
		// try to detach and destroy the object
		myTransform.DetachChildren();
		Destroy(gameObject);
	}
	
	public void DoConeDamage()
	{
		// disable self so we don't detonate ourself
		if(transform.collider)
		transform.collider.enabled = false;
		
		Collider[] colliders = Physics.OverlapSphere(myTransform.position, radius, radialLayerMask);
		
		for (int i = 0; i < colliders.Length; i++) 
		{
			// A 50 degree limit turns this into a cone check instead of a full sphere.
			if(!CheckLOS(colliders[i].transform, colliders[i].transform.root, 50))
				continue;
			
			Health health = colliders[i].transform.root.GetComponent<Health>();
			Rigidbody rigid = colliders[i].GetComponent<Rigidbody>();
			
			if(health || rigid) 
			{
				if(colliders[i].tag == "Flesh")
					PhotonNetwork.Instantiate(bloodParticle.name, colliders[i].transform.position, colliders[i].transform.rotation, 0);
				
				float distance = (myTransform.position - colliders[i].transform.position).magnitude;
				float finalDamage = Mathf.Max(0, 1 - (distance / radius));
	
	
				if (health && team != health.team) 
				{
					health.ApplyExplosionDamage(damage * finalDamage, myTransform, owner, force);

				}
				else if (health && !health.ignoreFriendlyFire ) 
				{
					health.ApplyExplosionDamage(damage * finalDamage, myTransform, owner, force);
					
			 	}
			 	
			 	// always allow the owner to damage themselves
			 	else if(owner == colliders[i].gameObject.name || owner == colliders[i].transform.root.gameObject.name)
					health.ApplyExplosionDamage(damage * finalDamage, myTransform, owner, force);
				
				if(rigid)
				{
					rigid.AddForce((rigid.transform.position - myTransform.position) * force * finalDamage,ForceMode.VelocityChange);
				}
			}
		}

		if(_explosiveType == ExplosiveType.Message)
		{
			photonView.RPC("NetworkDestroy", PhotonTargets.All);	
		}
		else
		{
			photonView.RPC("OwnerDestroy", PhotonTargets.All);
		}
	}
	
	public bool CheckLOS(Transform tar, Transform tarTwo, float angle)
	{
		// doing a line of sight check
		RaycastHit hit;
		
		// Linecast against every layer outside layerMask; the first collider hit has to be the
		// target or its root, or the target is blocked.
		if (Physics.Linecast(myTransform.position, tar.position, out hit, ~layerMask))
		{
			// An angle of 360 skips the angle test. Otherwise the angle is measured from the
			// explosive's facing (-up: SetClaymore turns it by Euler(-90, yaw, 0)) to the target.
			if ((hit.collider.transform == tar || hit.collider.transform == tarTwo) && (angle == 360 || Vector3.Angle(-myTransform.up, tar.position - myTransform.position) < angle))
			{
				return true;
			}
		}

		return false;
	}
	
	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) 
	{
		if (stream.isWriting) 
			stream.SendNext(myTransform.position);
		else
			destPos = (Vector3)stream.ReceiveNext();
	}
	
	public IEnumerator Smooth()
	{
		// Exploding barrels are not smoothed.
		if (gameObject.name == "ExplodingBarrel") 
		{
            yield break;
		}
		
		while (true)
		{
			// Each frame eases remote copies toward the last position the owner sent.
			myTransform.position = Vector3.Lerp(myTransform.position, destPos, Time.deltaTime * 10);
			yield return null;
		}
    }
    
    public void OnCollisionEnter(Collision collision)
    {
    	// sticky explosives, align to walls they hit
    	if(sticky)
    	{
    		myRigidbody.isKinematic = true;
    		// Turn the explosive so its up axis matches the surface normal, then snap it onto the
    		// surface with AlignToWall.
    		Quaternion hitRot = Quaternion.FromToRotation(myTransform.up, collision.contacts[0].normal) * myTransform.rotation;
			myTransform.rotation = hitRot;
			// The collider is disabled so it cannot collide again after sticking.
			transform.collider.enabled = false;	
			AlignToWall();
		}
    	
    	// contact explosive 
    	else if(_explosiveType == ExplosiveType.Impact && localPlayer)
    	{
    		StartCoroutine(Detonate(0));
    	}
    	
    	if(velocityImpactSound)
    	{
    		// Only impacts faster than 3 units per second play the sound.
    		if(myRigidbody.velocity.magnitude > 3)
    			playSound.PlayThis();
    	}
    }
    
    public void AlignToWall()
    {
    	RaycastHit hit;
    	
    	if(Physics.Raycast(myTransform.position, -myTransform.up, out hit, 1))
    		myTransform.position = hit.point;
    }
    
    public void Disarm()
    {
    	// disarm the bomb (shoveling, friendly fire etc) behind the explosive is just so it doesn't blow up after the destroy is called.
    	timer += 100; 
    	Destroy(gameObject);
    }
    
    public IEnumerator PredictImpact()
    {
    	RaycastHit hit;
    	
    	while(true)
    	{
    		if(Physics.Raycast(myTransform.position, myRigidbody.velocity, out hit, 5, radialLayerMask))
    		{
    			// Within five units ahead along its velocity, detonate once the surface is less
    			// than a unit away.
    			if(hit.distance < 1)
    				StartCoroutine(Detonate(0));
    		}
    		
    		yield return null;
    	}
    }
    
    public void Main()
    {
    	// Flip the radial mask to its complement.
    	radialLayerMask = ~radialLayerMask;
    }
}
