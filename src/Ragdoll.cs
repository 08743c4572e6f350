/*
 * Turns a dead body into gore. ExplodeBody collapses random limbs to zero scale while it frees
 * their particle emitters and loose limb pieces. ExplodeHead shrinks the head and throws a
 * separate head copy upward.
 */
using UnityEngine;

[System.Serializable]
public class Ragdoll : MonoBehaviour{
	
	// Bloody heads and other such gore!
	public Transform head;
	public Transform bloodPosition;
	public ParticleEmitter bloodSpray;
	public ParticleEmitter bloodStream;
	public GameObject headToSpawn;
	public Transform[] limbsExploded;
	
	private Transform myTransform;
	
	public virtual void  Awake (){
		myTransform = (Transform)GetComponent(typeof(Transform)); 
	}
	
	public virtual void  ExplodeBody (){
		if(limbsExploded.Length <= 0)
			return;

		for(int i = 0; i<limbsExploded.Length; i++){	
			float _rand = Random.value;
			// Each limb goes with 65% odds (Random.value above 0.35). Its emitters are moved to
			// the limb's parent first, so the zero scale does not shrink them.
			if(_rand > 0.35f){
				foreach(ParticleEmitter act in limbsExploded[i].GetComponentsInChildren(typeof(ParticleEmitter))){
					act.transform.parent = limbsExploded[i].parent;
					act.emit = true;
				}
				RecursiveScale(limbsExploded[i], 0);
			}
		}		
	}
	
	public virtual void RecursiveScale(Transform obj, float scale){
		// DeadHand and DeadLeg pieces are detached and given physics, collision, rendering and
		// scale 1, so they fall free instead of vanishing with the limb.
		if(obj.gameObject.name == "DeadHand" || obj.gameObject.name == "DeadLeg"){
			obj.parent = null;
			obj.rigidbody.isKinematic = false;
			obj.collider.enabled = true;
			obj.renderer.enabled = true;
			obj.localScale = new Vector3(1,1,1);
		}
		else{
			// Every other part shrinks and loses gravity and collision, so it stops acting on the
			// body.
			obj.localScale = new Vector3(scale, scale, scale);
			if(obj.rigidbody != null){
				obj.rigidbody.mass = 0.1f;
				obj.rigidbody.useGravity = false;
			}
			if(obj.collider != null) 
				obj.collider.enabled = false;
			// A copy of the children: a DeadHand or DeadLeg detached on the way would skip its next sibling.
			System.Collections.ArrayList children = new System.Collections.ArrayList();
			foreach(Transform act in obj)
				children.Add(act);
			foreach(Transform act in children){
				RecursiveScale(act, scale);
			}
		}
	}
	
	public virtual void ExplodeHead(){
		
		head.rigidbody.mass = 0.01f;
		head.collider.enabled = false;
		head.localScale = new Vector3(0.0f, 0.0f, 0.0f);		
		bloodSpray.emit = true;
		bloodStream.emit = true;
		GameObject headClone = (GameObject)Instantiate(headToSpawn, bloodPosition.position, Quaternion.identity);
		Rigidbody _rigid = (Rigidbody)headClone.GetComponent(typeof(Rigidbody));
		// VelocityChange adds 3 units per second upward whatever the clone's mass.
		_rigid.AddForce(Vector3.up * 3, ForceMode.VelocityChange);
		
	}
	
	public virtual void Main (){}
	
}
