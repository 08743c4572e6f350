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
		myTransform = (Transform)((Component)this).GetComponent(typeof(Transform));
		playerCamera = (PlayerCamera)((Component)this).GetComponent(typeof(PlayerCamera));
	}

	public virtual void SetCameraType()
	{
		CameraType type = cameraType;
		if (type == CameraType.FixedFront)
		{
			StartCoroutine_Auto(FixedFrontCamera());
		}
	}

	public virtual IEnumerator FixedFrontCamera()
	{
		bool isDead = default(bool);
		if (target && ((Component)target).GetComponent(typeof(Health)) != null)
		{
			isDead = ((Health)((Component)target).GetComponent(typeof(Health))).dead;
		}
		if (isDead || shouldSpectate || target == null || ((Component)target).GetComponent(typeof(Health)) == null)
		{
			target = spectate;
		}
		while (true)
		{
			endTargetOffset = ((Component)target).transform.position;
			endTargetOffset.y += 2.4f;
			endTargetOffset += ((Component)target).transform.forward * 3.5f;
			myTransform.position = endTargetOffset;
			myTransform.rotation = Quaternion.LookRotation(target.position + Vector3.up * 2.4f - myTransform.position);
			yield return null;
		}
	}

	public virtual void Main()
	{
	}
}
