/*
 * Exposes character prefabs through a static Instance set in Awake.
 */
using UnityEngine;

public class SpawnPatrulPeshehods : MonoBehaviour {
	public static SpawnPatrulPeshehods Instance;
	public GameObject[] charPrefabs;

	void Awake () {
		Instance=this;
	}
}
