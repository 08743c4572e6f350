/*
 * Turns an indicator about its local z axis toward a world hit position, fading its material from
 * full alpha to zero over life seconds, then destroys it. Startup must be called after spawning to
 * set the target and start the per-frame loop.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HitIndicator : MonoBehaviour
{
	public float life = 2;
	float maxLife;
	Vector3 target;
	float angle;
	Vector3 relativePoint;
	Transform myTransform;
	Material thisMat;
	void Awake ()
	{
		myTransform = (Transform)GetComponent(typeof(Transform));
		maxLife = life;
		// Reading material gives this renderer its own instance, so the fade changes only this
		// indicator.
		thisMat = ((MeshRenderer)GetComponentInChildren(typeof(MeshRenderer))).material;
	}

	// The material copy made in Awake goes with the indicator.
	void OnDestroy ()
	{
		Destroy(thisMat);
	}

	public void Startup (Vector3 p)
	{
		target = p;
		StartCoroutine(GetDirection());
	}

	public IEnumerator GetDirection ()
	{
		do
		{
			relativePoint = myTransform.InverseTransformPoint(target);
			angle = Vector3.Angle(target - myTransform.position, myTransform.forward);
			// The sign of the local x offset picks the rotation direction; exactly zero keeps the
			// previous angle.
			if (relativePoint.x < 0f)
			{
				Vector3 euler = myTransform.localEulerAngles;
				euler.z = angle;
				myTransform.localEulerAngles = euler;
			}
			else if (relativePoint.x > 0f)
			{
				Vector3 euler = myTransform.localEulerAngles;
				euler.z = -angle;
				myTransform.localEulerAngles = euler;
			}
			Color color = thisMat.color;
			// For example, with life 1 of maxLife 2, alpha is 0.5.
			color.a = life / maxLife;
			thisMat.color = color;
			life = life - Time.deltaTime;
			if (life <= 0f)
			{
				// Destroy ends the coroutine together with its object.
				Destroy(gameObject);
			}
			yield return null;
		} while(true);
	}

}
