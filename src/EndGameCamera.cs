/*
 * Places the camera at the end of a game in front of a player, or in front of a fixed spectate
 * point, and keeps it there. Awake caches the SpectateEnd transform and this object's components.
 * SetCameraType then starts the follow coroutine, but only for the FixedFront type.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EndGameCamera : MonoBehaviour
{
	private Vector3 endTargetOffset;

	private Transform myTransform;

	private PlayerCamera playerCamera;

	public Transform spectate;

	public PlayerNode targetNode;

	public Transform target;

	public bool shouldSpectate;

	public CameraType cameraType;

	public EndGameCamera()
	{
	}

	public virtual void Awake()
	{
		spectate = (Transform)GameObject.Find("SpectateEnd").GetComponent(typeof(Transform));
		myTransform = (Transform)GetComponent(typeof(Transform));
		playerCamera = (PlayerCamera)GetComponent(typeof(PlayerCamera));
	}

	public virtual void SetCameraType()
	{
		if (cameraType == CameraType.FixedFront)
		{
			StartCoroutine_Auto(FixedFrontCamera());
		}
	}

	public virtual IEnumerator FixedFrontCamera()
	{
		bool isDead = default(bool);
		if (target && target.GetComponent(typeof(Health)) != null)
		{
			isDead = ((Health)target.GetComponent(typeof(Health))).dead;
		}
		// Falls back to the spectate point when the target is dead, missing or has no Health, or
		// when spectating was asked for; the target is chosen once, before the loop starts.
		if (isDead || shouldSpectate || target == null || target.GetComponent(typeof(Health)) == null)
		{
			target = spectate;
		}
		while (true)
		{
			// Every frame the camera sits 2.4 units up and 3.5 units along the target's forward; a
			// target at the origin facing +z puts it at (0, 2.4, 3.5), looking back at (0, 2.4,
			// 0).
			endTargetOffset = target.transform.position;
			endTargetOffset.y += 2.4f;
			endTargetOffset += target.transform.forward * 3.5f;
			myTransform.position = endTargetOffset;
			myTransform.rotation = Quaternion.LookRotation(target.position + Vector3.up * 2.4f - myTransform.position);
			yield return null;
		}
	}

	public virtual void Main()
	{
	}
}
