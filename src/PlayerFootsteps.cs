/*
 * Plays a footstep sound and spawns networked water splashes under the root player's feet. Awake
 * caches the PlayerControl, the first clip and a loaded water particle prefab only when
 * concreteStep has clips, and Footstep does nothing otherwise. Footstep skips steps while not
 * grounded and asks GetGroundTag for the surface tag under the chosen foot.
 */
using System;

using UnityEngine;

[Serializable]
public class PlayerFootsteps : MonoBehaviour 
{
	public AudioClip[] concreteStep;
	public GameObject[] waterStep;
	public AudioSource audioSource;
	public Transform leftFoot;
	public Transform rightFoot;
	
	private Transform myTransform;
	private PlayerControl playerControl;
	private RaycastHit hit;
	private int layermask	= 65553;
	
	public void Awake()
	{
		myTransform	= transform.GetComponent<Transform>();
		
		if(concreteStep.Length > 0)
		{
			playerControl = myTransform.root.GetComponent<PlayerControl>();
			
			audioSource.volume = 0.1f;
			audioSource.clip = concreteStep[0];
			// waterStep is replaced with one loaded prefab, so any inspector entries are
			// discarded.
			waterStep = new GameObject[1];
			waterStep[0] = (GameObject)Resources.Load("particle_water", typeof(GameObject));
		}
	}
	
	public void Footstep(int foot)
	{
		if(concreteStep.Length > 0)
		{
			if(!playerControl.grounded) 
				return;
			
			// footstep when player is grounded
			audioSource.pitch = UnityEngine.Random.Range(0.6f, 0.65f);
			audioSource.Play();
			string tag;
			
			// Any nonzero foot selects the left foot; 0 selects the right.
			if(foot != 0)
				tag = GetGroundTag(leftFoot.position, false);
			else
				tag = GetGroundTag(rightFoot.position, true);
			
			// A null tag from a missed raycast falls through to the default branch.
			if(tag == "Water")
			{
				// spawn water particles tag
				if(foot != 0)
					PhotonNetwork.Instantiate(waterStep[0].name, leftFoot.position, Quaternion.identity, 0);
				else
					PhotonNetwork.Instantiate(waterStep[0].name, rightFoot.position, Quaternion.identity, 0);
			}
			
			else if(tag == "Dirt")
			{
				return;
			}
			else
			{
				// default footstep
				audioSource.Play();
			}
		}
	}
	
	public string GetGroundTag(Vector3 from, bool isRightFoot)
	{
		Vector3 direction;
		
		if(isRightFoot)
			direction = -rightFoot.up;
		else
			direction = -leftFoot.up;
			
		// Starting one unit above the foot still catches ground the foot has sunk into; the ray
		// reaches 15 units down.
		if(Physics.Raycast(from + new Vector3(0,1,0), -Vector3.up, out hit, 15, layermask))
			return hit.collider.tag;
		else
		{
			Debug.Log("No Hit");
			return null;
		}
	}
}
