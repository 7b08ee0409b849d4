/*
 * Runs only on the server once spawned: it credits the value of the surfaces and bases inside
 * fExplosionRadius to the team at index iTeam, unfreezes them on all clients, and has every client
 * pull networked surfaces, missiles, bases and moons inward for fCountdown seconds. Colliders with
 * no NetworkIdentity are destroyed instead. When the countdown ends it checks each hit base's
 * parent, plays the destroy animation everywhere and removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Blackhole : NetworkBehaviour
{
	/// <summary>
	/// Length in seconds of one pull step; the countdown and every client's force loop both advance
	/// by it.
	/// </summary>
	private float fDelay = 0.08f;

	private bool bDestroy;

	private bool bOneTimeDamage;

	public float fCountdown;

	public float fExplosionRadius;

	public float fExplosionForce;

	public float fDamage;

	public int iTeam = -1;

	private void Start()
	{
		if (NetManager.isServer)
		{
			StartCoroutine(Gravity());
		}
	}

	private IEnumerator Gravity()
	{
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, fExplosionRadius);
		List<GameObject> affectedBases = new List<GameObject>();
		// Every hit collider counts, networked or not: three surface colliders and one base
		// collider pay 3 × 10 + 100 = 130.
		float money = 0f;
		for (int a = 0; a < hitColliders.Length; a++)
		{
			if (hitColliders[a].gameObject.tag == "Surface")
			{
				RpcUnFreeze(hitColliders[a].gameObject);
				money += 10f;
			}
			else if (hitColliders[a].gameObject.tag == "Base")
			{
				RpcUnFreeze(hitColliders[a].gameObject);
				money += 100f;
				// Bases are kept by parent so each is checked for integrity once, though every
				// base collider still adds 100.
				if (!affectedBases.Contains(hitColliders[a].transform.parent.gameObject))
				{
					affectedBases.Add(hitColliders[a].transform.parent.gameObject);
				}
			}
		}
		// With iTeam at -1, or a team without a connection, the money is not paid to anyone.
		if (iTeam != -1 && iTeam < NetManager.connections.Count)
		{
			TargetChangeMoney(NetManager.connections[iTeam], money);
		}
		hitColliders = Physics.OverlapSphere(transform.position, fExplosionRadius);
		for (int b = 0; b < hitColliders.Length; b++)
		{
			if (hitColliders[b].gameObject.GetComponent<NetworkIdentity>() != null)
			{
				if (hitColliders[b].gameObject.tag == "Surface")
				{
					// A negative force pulls inward; with fExplosionForce 1000 each step applies
					// -80 toward a point 5 units back along -z. fCountdown is sent before the loop
					// below spends it, so clients pull for the full time.
					RpcAddForce(hitColliders[b].gameObject, -fExplosionForce * fDelay, gameObject.transform.position + new Vector3(0f, 0f, -5f), fExplosionRadius, fCountdown);
				}
				else if (hitColliders[b].gameObject.tag == "Missile" && hitColliders[b].gameObject != gameObject)
				{
					RpcAddForce(hitColliders[b].gameObject, -fExplosionForce * fDelay, gameObject.transform.position + new Vector3(0f, 0f, -5f), fExplosionRadius, fCountdown);
				}
				else if (hitColliders[b].gameObject.tag == "Base")
				{
					RpcAddForce(hitColliders[b].gameObject, -fExplosionForce * fDelay, gameObject.transform.position + new Vector3(0f, 0f, -5f), fExplosionRadius, fCountdown);
				}
				else if (hitColliders[b].gameObject.tag == "Moon")
				{
					RpcAddForce(hitColliders[b].gameObject, -fExplosionForce * fDelay, gameObject.transform.position + new Vector3(0f, 0f, -5f), fExplosionRadius, fCountdown);
				}
			}
			else
			{
				Destroy(hitColliders[b].gameObject);
			}
		}
		// With fCountdown 1.0 this waits about 13 steps of 0.08 s before the bases are checked.
		while (fCountdown > 0f)
		{
			fCountdown -= fDelay;
			yield return new WaitForSeconds(fDelay);
		}
		foreach (GameObject item in affectedBases)
		{
			Generate.CheckBaseIntegrity(item, iTeam);
		}
		RpcAnimate();
		yield return new WaitUntil(() => gameObject.transform.lossyScale.x == 0.1f);
		Destroy(gameObject);
	}

	[TargetRpc]
	public void TargetChangeMoney(NetworkConnection conn, float money)
	{
		SideMenuManager.ChangeMoney(money);
	}

	[ClientRpc]
	public void RpcUnFreeze(GameObject obj)
	{
		if (obj != null && obj.GetComponent<CollisionDetect>() != null)
		{
			obj.GetComponent<CollisionDetect>().UnFreeze();
		}
	}

	[ClientRpc]
	public void RpcAnimate()
	{
		gameObject.GetComponent<Animator>().SetBool("bDestroy", true);
	}

	[ClientRpc]
	public void RpcAddForce(GameObject obj, float force, Vector3 pos, float radius, float time)
	{
		StartCoroutine(AddForceForTime(obj, force, pos, radius, time));
	}

	private IEnumerator AddForceForTime(GameObject obj, float force, Vector3 pos, float radius, float time)
	{
		while (time > 0f && obj != null)
		{
			// The Rigidbody is found on the hit object or a parent, so a child collider moves its
			// owning body; the loop stops early if the object is destroyed.
			obj.GetComponentInParent<Rigidbody>().AddExplosionForce(force, pos, radius);
			// Steps by the server's tick, so each client applies force for the same length of time.
			time -= fDelay;
			yield return new WaitForSeconds(fDelay);
		}
	}
}
