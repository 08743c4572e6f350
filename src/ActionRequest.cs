using UnityEngine;
using System.Collections;

/// <summary>
/// One entry of ZombieManager's event queue: the zombie that asked and what it asked for.
/// </summary>
[System.Serializable]
public class ActionRequest
{
	public BaseAI sender;
	public AIAction action;

	public ActionRequest(BaseAI sender, AIAction action)
	{
		this.sender = sender;
		this.action = action;
	}
}
