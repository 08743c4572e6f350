/*
 * Destroys this object after a delay, with Start picking one of two coroutines: with tethered
 * objects it unparents them, waits, then destroys them and itself. Otherwise it starts the emitter
 * after one frame and destroys itself after the delay.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DestroyOverTime : MonoBehaviour
{
	public float delay = 2.5f;

	public GameObject[] detachAndTetherObjects;

	public ParticleEmitter detachOnDestroy;

	public Transform camFollow;

	private PhotonView photonView;

	public virtual void Awake()
	{
		// Cached once so both coroutines can choose network or local destruction of this object.
		photonView = PhotonView.Get(this);
	}

	public virtual void Start()
	{
		if (detachAndTetherObjects.Length > 0)
		{
			StartCoroutine(TetherDestroy());
		}
		else
		{
			StartCoroutine(Detonate());
		}
	}

	public virtual IEnumerator TetherDestroy()
	{
		for (int i = 0; i < detachAndTetherObjects.Length; i++)
		{
			detachAndTetherObjects[i].transform.parent = null;
		}
		yield return new WaitForSeconds(delay);
		if (detachOnDestroy)
		{
			// Reparenting the emitter keeps it alive and emitting after this object and its
			// children are destroyed.
			detachOnDestroy.transform.parent = transform.parent;
		}
		if (detachOnDestroy)
		{
			detachOnDestroy.emit = true;
		}
		for (int i = 0; i < detachAndTetherObjects.Length; i++)
		{
			detachAndTetherObjects[i].transform.parent = null;
			// Tethered objects with a PhotonView are destroyed over the network, others only
			// locally.
			if (detachAndTetherObjects[i].GetComponent(typeof(PhotonView)))
			{
				PhotonNetwork.Destroy(detachAndTetherObjects[i]);
			}
			else
			{
				UnityEngine.Object.Destroy(detachAndTetherObjects[i]);
			}
		}
		if (photonView)
		{
			PhotonNetwork.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual IEnumerator Detonate()
	{
		yield return null;
		if (detachOnDestroy)
		{
			detachOnDestroy.transform.parent = transform.parent;
		}
		if (detachOnDestroy)
		{
			detachOnDestroy.emit = true;
		}
		// Here the emitter starts before the delay rather than after it.
		yield return new WaitForSeconds(delay);
		if (photonView)
		{
			PhotonNetwork.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
