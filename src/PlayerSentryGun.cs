/*
 * Turret that each frame picks the nearest zombie within a distance band, broadcasts DoFireStuff
 * to its components, and turns rotateBone toward the target. Targets are sought only in the
 * Zombies game type; in other modes it never turns or fires.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSentryGun : MonoBehaviour
{
	public float rotateSpeed = 3;
	public Transform rotateBone;
	public Transform target;
	private GameRules gameRules;
	private GameSetup gameSetup;

	public virtual void Awake ()
	{
		gameSetup = FindObjectOfType(typeof(GameSetup)) as GameSetup;
		gameRules = FindObjectOfType(typeof(GameRules)) as GameRules;
	}

	public virtual void Start ()
	{
	// Sends Settings once to the components so they can configure themselves.
	this.BroadcastMessage("Settings");
	}

	public virtual void Update ()
	{
		target = GetClosestEnemy();
		if (target == null)
			return;
		this.BroadcastMessage("DoFireStuff", 0.0f);
		// The target's height is replaced with the turret's own, so the bone only turns
		// horizontally.
		Quaternion lookAtRot = Quaternion.LookRotation(new Vector3(target.position.x, transform.position.y, target.position.z) - transform.position);
		rotateBone.rotation = Quaternion.Lerp(rotateBone.rotation, lookAtRot, Time.deltaTime*rotateSpeed);
	}

	public virtual Transform GetClosestEnemy ()
	{
		float closestDistanceSqr = System.Single.MaxValue;
		GameObject bestTarget = null;
		float directionMag = 0f;
		if (gameRules._gameType == GameType.Zombies)
		{
			foreach (BaseAI enemy in gameSetup.zombieManager.allZombies)
			{
				directionMag = (enemy.transform.position - transform.position).sqrMagnitude;
				// Squared distances: between 10 and 900 means roughly 3.16 to 30 units, so very
				// close zombies are ignored.
				if (directionMag < closestDistanceSqr && directionMag > 10f && directionMag < 900)
				{
					bestTarget = enemy.gameObject;
					closestDistanceSqr = directionMag;
				}
			}
		}
		if (bestTarget != null)
			return bestTarget.transform;
		return null;
	}

}
