/*
 * Holds per-player kill, death and objective point counters and caches the PhotonView.
 */
using UnityEngine;

[System.Serializable]
public class PlayerScore : MonoBehaviour
{
	public int kills;
	public int deaths;
	public int objectivePoints;
	private PhotonView photonView;
	public virtual void Awake ()
	{
		photonView = PhotonView.Get(this);
	}

}
