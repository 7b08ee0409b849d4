/*
 * A reusable bullet that hides itself at start; Fire shows it and flies it in a straight line
 * toward where the target stood, then Reset returns it to its start point and hides it, with
 * isOnWay telling whether it is in flight.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class Bullet : NetworkBehaviour
{
	private float fSpeed = 40f;

	private float maxCountdown = 3f;

	private Vector3 Direction;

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
		while (countdown > 0f)
		{
			// 1.6 units per 0.04 s step for up to 3 s, about 75 steps.
			transform.Translate(Direction * (fSpeed * 0.04f));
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
		Direction = (Target.transform.position - transform.position).normalized;
		gameObject.SetActive(true);
		StartCoroutine(Movement());
	}

	private void Reset()
	{
		isOnWay = false;
		transform.position = startPos;
		gameObject.SetActive(false);
		StopCoroutine(Movement());
	}

	private void OnCollisionEnter(Collision collision)
	{
	}
}
