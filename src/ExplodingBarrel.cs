/*
 * Barrels share their hit points with a Health component and an explosive set to radius 9. When
 * the master client reports that hit points have fallen below three quarters, the barrel starts
 * burning. It then loses health every second, and all clients play the fire and smoke effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ExplodingBarrel : MonoBehaviour {

	public float hp = 50;
	private float maxHp;
	public bool onFire = false;
	
	private PlayerExplosive playerExplosive;
	private PhotonView photonView;
	private Health health;
	private Transform myTrasform;
	
	public ParticleSystem fireParticles;
	public ParticleSystem smokeParticles;

	public virtual void Awake () {
		// The inspector value is halved before it becomes the maximum, so the default 50 gives hp
		// and maxHp of 25.
		hp /= 2;
		maxHp = hp;
		playerExplosive = (PlayerExplosive)GetComponent(typeof(PlayerExplosive));
		myTrasform = (Transform)GetComponent(typeof(Transform));
		health = (Health)GetComponent(typeof(Health));
		health.health = hp;
		playerExplosive.radius = 9;
		photonView = PhotonView.Get(this);
	}
	
	public virtual void UpdateHP (float newHp) {
		if ( !PhotonNetwork.isMasterClient )
			return;
		hp = newHp;
		// With maxHp 25, fire starts once hp drops below 18.75. Because StartBurning sets onFire
		// before its first wait, later calls skip this branch.
		if (!onFire && hp/maxHp < 0.75f) {
			StartCoroutine(StartBurning());
			photonView.RPC("StartBurningParticles", PhotonTargets.All);
		}
	}
	
	public virtual IEnumerator StartBurning () {
		onFire = true;
		while (health.health > 0) {
			// Deals 3 damage each second until Health reaches zero.
			health.ApplyDamageSimple(3f);
			yield return new WaitForSeconds(1);
		}
	}
	
	[RPC]
	public virtual void StartBurningParticles () {
		fireParticles.Play();
		smokeParticles.Play();
	}

}
