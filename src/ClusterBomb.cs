/*
 * On the server, 0.7 s after spawning, splits into two copies of Bomb placed 2 units to either
 * side along its own y axis, each given its rotation and ParentTeam and marked bLeftTheNest before
 * being spawned on the network.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class ClusterBomb : NetworkBehaviour
{
	public GameObject Bomb;

	private Team parentTeam;

	private void Start()
	{
		if (NetManager.isServer)
		{
			StartCoroutine(Split());
		}
	}

	private IEnumerator Split()
	{
		yield return new WaitForSeconds(0.7f);
		GameObject bomb = Instantiate(Bomb, transform.position + transform.TransformDirection(0f, 2f, 0f), Quaternion.identity);
		bomb.transform.eulerAngles = transform.eulerAngles;
		bomb.GetComponent<Forces>().bLeftTheNest = true;
		bomb.GetComponent<MissileDetection>().ParentTeam = gameObject.GetComponent<MissileDetection>().ParentTeam;
		NetworkServer.Spawn(bomb);
		GameObject bomb2 = Instantiate(Bomb, transform.position + transform.TransformDirection(0f, -2f, 0f), Quaternion.identity);
		bomb2.transform.eulerAngles = transform.eulerAngles;
		bomb2.GetComponent<Forces>().bLeftTheNest = true;
		bomb2.GetComponent<MissileDetection>().ParentTeam = gameObject.GetComponent<MissileDetection>().ParentTeam;
		NetworkServer.Spawn(bomb2);
		yield return new WaitForSeconds(0.1f);
		// After 0.1 s each copy takes the parent's velocity, and the force of -5000 then pulls it
		// toward the parent's current position, about 2 units off and well inside the radius of
		// 10.
		bomb.GetComponent<Rigidbody>().velocity = gameObject.GetComponent<Rigidbody>().velocity;
		bomb2.GetComponent<Rigidbody>().velocity = gameObject.GetComponent<Rigidbody>().velocity;
		bomb.GetComponent<Rigidbody>().AddExplosionForce(-5000f, transform.position, 10f);
		bomb2.GetComponent<Rigidbody>().AddExplosionForce(-5000f, transform.position, 10f);
	}
}
