/*
 * On Awake, copies the three inspector-assigned prefab arrays into static arrays, so other code
 * can reach them without an instance.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerManager : MonoBehaviour
{
	public GameObject[] marinePrefabs ;
	public GameObject[] insurgentPrefabs ;
	public GameObject[] zombiePrefabs ;

	/// <summary>
	/// Each Awake replaces these statics, so the last instance to wake wins.
	/// </summary>
	[NonSerialized]
	public static GameObject[] marinePrefab ;
	[NonSerialized]
	public static GameObject[] insurgentPrefab ;
	[NonSerialized]
	public static GameObject[] zombiePrefab ;
	
	
	virtual public void Awake () 
	{
		marinePrefab = new GameObject [ marinePrefabs.Length ];
		insurgentPrefab = new GameObject [ insurgentPrefabs.Length ];
		zombiePrefab = new GameObject [ zombiePrefabs.Length ];
		
		int x = 0 ;
		
		// Copies references only, so each static slot holds the same prefab object as the
		// inspector array.
		for (x = 0 ; x < marinePrefab.Length ; x++ )
		  marinePrefab [x] = marinePrefabs[x];
		for (x = 0 ; x < insurgentPrefab.Length ; x++ )
		  insurgentPrefab [x] = insurgentPrefabs[x];
		for (x = 0 ; x < zombiePrefab.Length ; x++ )
		  zombiePrefab [x] = zombiePrefabs[x];
	}
	
	virtual public void Main ()
	{ 
	}
}
