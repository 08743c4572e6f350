/*
 * Turns this bullet-mark object into a static decal laid onto a single hit object, with a random
 * roll, and then attaches it to that object.
 */
using UnityEngine;

[System.Serializable]
public class BulletMarks : MonoBehaviour {

	public virtual void GenerateDecal (Material m, GameObject go) {
		transform.Rotate(new Vector3 (0,0, Random.Range(-180f,180f)));
		
		Decal.dCount++;
		Decal script = (Decal)gameObject.GetComponent("Decal");
		script.affectedObjects = new GameObject[1];
		script.affectedObjects[0] = go;
		script.decalMode = DecalMode.Static;
		// The result of BulletMarkManager.Add is added to a 0.009 base offset, so each mark's push
		// distance depends on that call.
		script.pushDistance = 0.009f + BulletMarkManager.Add(gameObject);
		script.decalMaterial = m;
		script.CalculateDecal();
		script.transform.parent = go.transform;
	}

}
