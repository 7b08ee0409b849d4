/*
 * Spawns the ReadySparks prefab unrotated at a position, the origin by default.
 */
using UnityEngine;

public class TheInstatiator : MonoBehaviour {
	public GameObject ReadySparks;
	public void Create(Vector3 pos = default(Vector3)) {
		Instantiate (ReadySparks, pos, Quaternion.identity);
	}
}
