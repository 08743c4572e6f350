/*
 * Maps a surface name to a decal material. Small hits pick a random variant from the per-surface
 * arrays, while explosions use a single large concrete material.
 */
using UnityEngine;

[System.Serializable]
public class GameDecals : MonoBehaviour {
	public Material[] concrete;
	public Material[] wood;
	public Material[] metal;
	public Material[] glass;
	
	public Material largeConcrete;
	
	public virtual Material FindHitSurface(string t) {
		Material embeddedGfx = null;
		
		switch (t) {
			case "Concrete":
				embeddedGfx = RandomConcrete();
				break;
			case "Wood":
				embeddedGfx = RandomWood();
				break;
			case "Metal":
				embeddedGfx = RandomMetal();
				break;
			case "Glass":
				embeddedGfx = RandomGlass();
				break;
			// Any other name, such as "Dirt" or "Flesh", returns null, and unlike
			// FindExplosionSurface nothing is logged.
			default:
				embeddedGfx = null;
				break;
		}
		return embeddedGfx;
	}
	
	public virtual Material FindExplosionSurface(string t ) {
		Material embeddedGfx = null;
		
		switch (t) {
			case "Concrete":
				embeddedGfx = largeConcrete;
				break;
			default:
				Debug.Log("Unknown Surface");
				embeddedGfx = null;
				break;
		}
		return embeddedGfx;
	}
	
	public virtual Material RandomConcrete () {
		// The integer overload of Random.Range excludes its maximum, so a 3-element array gives an
		// index of 0, 1 or 2.
		return concrete[Random.Range(0,concrete.Length)];
	}
	
	public virtual Material RandomWood () {
		return wood[Random.Range(0,wood.Length)];
	}
	
	public virtual Material RandomMetal () {
		return metal[Random.Range(0,metal.Length)];
	}
	
	public virtual Material RandomGlass () {
		return glass[Random.Range(0,glass.Length)];
	}
}
