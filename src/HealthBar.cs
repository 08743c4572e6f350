/*
 * Scales two child bars so their widths show remaining and lost health, and can keep the bar
 * turned toward the main camera every frame. Settings must run before UpdateHealthValues, because
 * it sets maxHp, the divisor for every update.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HealthBar : MonoBehaviour
{
	public Health health;
	public float hp;
	public float maxHp;
	public float percentGone;
	public Transform healthBarDown;
	public Transform healthBarUp;
	public bool lookAtMainCamera = true;
	Transform myTransform;
	void Awake ()
	{
		myTransform = (Transform)GetComponent(typeof(Transform));
		// The two bars are found by child name, so the prefab needs children named exactly
		// HealthBarUp and HealthBarDown.
		healthBarDown = myTransform.Find("HealthBarDown");
		healthBarUp = myTransform.Find("HealthBarUp");
	}

	void Start ()
	{
		if (lookAtMainCamera)
		{
			StartCoroutine(LookAtMainCamera());
		}
	}

	public void Settings (float newHp)
	{
		hp = newHp;
		maxHp = hp;
	}

	public void UpdateHealthValues (float newHp)
	{
		hp = newHp;
		// For example, hp 25 with maxHp 100 gives 0.25: the up bar's x-scale becomes 0.25 and the
		// down bar's becomes 0.75.
		percentGone = hp / maxHp;
		Vector3 upScale = healthBarUp.localScale;
		upScale.x = percentGone;
		healthBarUp.localScale = upScale;
		Vector3 downScale = healthBarDown.localScale;
		downScale.x = 1f - percentGone;
		healthBarDown.localScale = downScale;
	}

	public IEnumerator LookAtMainCamera ()
	{
		// The camera is looked up once, when the coroutine starts, and then followed every frame.
		Transform target = (Transform)Camera.main.GetComponent(typeof(Transform));
		for (; Application.isPlaying;)
		{
			myTransform.LookAt(target);
			yield return null;
		}
		yield break;
	}

}
