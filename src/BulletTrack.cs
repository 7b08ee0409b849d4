/*
 * A reusable homing bullet: Fire shows it and steers it toward the target's current position each
 * step until 3 s pass or the target is gone, and any collision deals 50 damage and sends it back,
 * hidden, to its start point.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class BulletTrack : NetworkBehaviour
{
	private float fSpeed = 40f;

	private float maxCountdown = 3f;

	private GameObject Target;

	private bool bFire;

	private float countdown;

	private Vector3 startPos;

	public bool isOnWay;

	private void Start()
	{
		startPos = transform.position;
		gameObject.SetActive(false);
	}

	private IEnumerator Movement()
	{
		countdown = maxCountdown;
		while (countdown > 0f && Target != null)
		{
			// Each step covers the 0.04 seconds it waits, so the bullet flies at fSpeed.
			transform.Translate((Target.transform.position - transform.position).normalized * (fSpeed * 0.04f));
			countdown -= 0.04f;
			yield return new WaitForSeconds(0.04f);
		}
		Reset();
	}

	public void Fire(GameObject gTarget)
	{
		Reset();
		isOnWay = true;
		Target = gTarget;
		gameObject.SetActive(true);
		StartCoroutine(Movement());
	}

	private void Reset()
	{
		isOnWay = false;
		transform.position = startPos;
		// Deactivating the object also halts its running Movement coroutine, as Unity stops
		// coroutines on inactive objects.
		gameObject.SetActive(false);
		StopCoroutine(Movement());
	}

	private void OnCollisionEnter(Collision collision)
	{
		// CollisionDetect is tried first, so an object carrying both takes damage only through it.
		if (collision.gameObject.GetComponent<CollisionDetect>() != null)
		{
			collision.gameObject.GetComponent<CollisionDetect>().ChangeHealth(-50f);
		}
		else if (collision.gameObject.GetComponent<MissileDetection>() != null)
		{
			collision.gameObject.GetComponent<MissileDetection>().ChangeHealth(-50f);
		}
		Reset();
	}
}
