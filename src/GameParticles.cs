/*
 * Maps a surface name to an impact effect prefab. Small hits use the inspector fields, and flesh
 * picks a random blood prefab. Explosions use large concrete and dirt prefabs, loaded from
 * Resources into static fields, plus an inspector-set water prefab.
 */
using UnityEngine;

[System.Serializable]
public class GameParticles : MonoBehaviour {
	public GameObject concrete;
	public GameObject dirt;
	public GameObject wood;
	public GameObject metal;
	public GameObject[] blood;
	public GameObject water;
	public GameObject largeWater;
	public GameObject glass;
	
	/// <summary>
	/// These are static, so all instances share them. Each Awake reloads them, and they stay null
	/// until some instance has woken.
	/// </summary>
	[System.NonSerialized]
	public static GameObject largeConcrete;
	[System.NonSerialized]
	public static GameObject largeDirt;

	public virtual void Awake () {
		largeConcrete = (GameObject)Resources.Load("particle_largeConcrete");
		largeDirt = (GameObject)Resources.Load("particle_largeDirt");
	}
	
	public virtual GameObject FindHitSurface(string t) {
		GameObject embeddedGfx = null;
		
		switch (t) {
			case "Concrete":
				embeddedGfx = concrete;
				break;
			case "Dirt":
				embeddedGfx = dirt;
				break;
			case "Wood":
				embeddedGfx = wood;
				break;
			case "Metal":
				embeddedGfx = metal;
				break;
			case "Flesh":
				embeddedGfx = RandomBlood();
				break;
			case "Water":
				embeddedGfx = water;
				break;
			case "Glass":
				embeddedGfx = glass;
				break;
			// Unknown names are logged and yield null, so callers get no effect for them.
			default:
				Debug.Log("Unknown Surface");
				embeddedGfx = null;
				break;
		}
		return embeddedGfx;
	}
	
	public virtual GameObject FindExplosionSurface(string t) {
		GameObject embeddedGfx = null;
		
		switch (t) {
			case "Concrete":
				embeddedGfx = largeConcrete;
				break;
			case "Dirt":
				embeddedGfx = largeDirt;
				break;
			// largeWater is an inspector field, unlike the other large effects, which come from
			// Resources.
			case "Water":
				embeddedGfx = largeWater;
				break;
			default:
				Debug.Log("Unknown Surface");
				embeddedGfx = null;
				break;
		}
		return embeddedGfx;
	}
	
	public virtual GameObject RandomBlood () {
		// The maximum is excluded, so any element of blood can be chosen but the index never runs
		// past the end.
		return blood[Random.Range(0,blood.Length)];
	}
}
