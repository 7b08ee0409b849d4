/*
 * Releases a bomb from a bomber rocket. On the server path, StartStabilize starts Stabilize, which
 * waits until the rocket stops moving away from the origin and then runs Release to spawn the bomb
 * over the network. AIRelease spawns the same bomb without the server check, the wait or
 * NetworkServer.Spawn. Both set bReleased so a second release is ignored. Both link bomb and
 * bomber through MissileDetection.gBomberParent and set bBlowUp so the bomber can be destroyed.
 * Afterwards gBomb holds the spawned instance instead of the prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
public class BomberTrigger : NetworkBehaviour {

	public GameObject gBomb;
	public bool bReleased = false;

	private ForceController controller;

	private Rigidbody rb;
	private float delay = 0.05f;

	//when 'released' the bomb drops under the rocket

	public IEnumerator Release()
	{
		if (NetManager.isServer && 	  // only server needs to delete this object
			!bReleased &&			 // if already released, don't release again
			!(GetComponent<MissileDetection> ().bBlowUp)) // .. or, if already about to blow up
		{ 	
			bReleased = true;
			if(GetComponent<ForceController>().enabled)
			{
				GetComponent<ForceController> ().UserControl = false; // disable any controls
			}
			// Places the bomb 5 units along the rocket's local negative x, turned to match the
			// rocket's x angle and set to z -3.
			GameObject tempObj = Instantiate (gBomb, transform.position + transform.TransformDirection(-5f, 0f, 0f), Quaternion.identity);
			tempObj.transform.eulerAngles = new Vector3 (0f, 0f, transform.eulerAngles.x);
			tempObj.transform.position = new Vector3 (tempObj.transform.position.x, tempObj.transform.position.y, -3f);
			GetComponent<MissileDetection>().gBomberParent = tempObj;

			if (tempObj.GetComponent<Blackhole>() != null) {
				tempObj.GetComponent<Blackhole>().iTeam = GetComponent<MissileDetection>().ParentTeam.TeamID;
			}

			if (tempObj.GetComponent<MissileDetection> () != null) {
				tempObj.GetComponent<MissileDetection> ().gBomberParent = gameObject;
				tempObj.GetComponent<MissileDetection> ().ParentTeam = GetComponent<MissileDetection> ().ParentTeam;
				tempObj.GetComponent<Forces> ().bLeftTheNest = true;

				// The bomb's velocity is copied from the rocket only after this short wait, and
				// before the bomb is spawned.
				yield return new WaitForSeconds (.01f);
				tempObj.GetComponent<Rigidbody> ().velocity = gameObject.GetComponent<Rigidbody> ().velocity;
			}

			GetComponent<MissileDetection> ().bBlowUp = true; // now this object can be destroyed

			NetworkServer.Spawn (tempObj);
			gBomb = tempObj;
		}
	}

	public void AIRelease()
	{
		if (!bReleased) 
		{	
			bReleased = true;

			GameObject tempObj = Instantiate (gBomb, transform.position + transform.TransformDirection (-5f, 0f, 0f), Quaternion.identity);
			tempObj.transform.eulerAngles = new Vector3 (0f, 0f, transform.eulerAngles.x);
			tempObj.transform.position = new Vector3 (tempObj.transform.position.x, tempObj.transform.position.y, -3f);
			GetComponent<MissileDetection>().gBomberParent = tempObj;

			if (tempObj.GetComponent<Blackhole>() != null) {
				tempObj.GetComponent<Blackhole>().iTeam = GetComponent<MissileDetection>().ParentTeam.TeamID;
			}

			GetComponent<MissileDetection> ().bBlowUp = true; // now this object can be destroyed

			if (tempObj.GetComponent<MissileDetection> () != null) {
				tempObj.GetComponent<MissileDetection> ().gBomberParent = gameObject;
				tempObj.GetComponent<MissileDetection> ().ParentTeam = GetComponent<MissileDetection> ().ParentTeam;
				tempObj.GetComponent<Forces> ().bLeftTheNest = true;
			}

			gBomb = tempObj;
		}
	}

	public void StartStabilize()
	{
		rb = gameObject.GetComponent<Rigidbody> ();
		StartCoroutine (Stabilize());
	}

	// have this so that the bomb stays smoother at start
	private IEnumerator Stabilize()
	{

		// Keeps waiting while one second of motion would carry the rocket farther from the origin;
		// e.g. at (10,0,0) a velocity (2,0,0) gives 100 < 144 and waits, while (-2,0,0) gives 100
		// < 64, which is false, so Release runs.
		while (transform.position.sqrMagnitude < (rb.velocity + transform.position).sqrMagnitude) {
			yield return new WaitForSeconds (delay);
		}
		StartCoroutine (Release ());
	}
}
