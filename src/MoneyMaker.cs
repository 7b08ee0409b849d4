/*
 * On the server only, adds 200 money through SideMenuManager every 10 s while running, starting
 * its particles if stopped; a minute yields 1200.
 */
using System.Collections;
using UnityEngine;

public class MoneyMaker : MonoBehaviour
{
	public Team parentTeam;

	private ParticleSystem psMoney;

	private void Start()
	{
		if (NetManager.isServer)
		{
			psMoney = gameObject.GetComponent<ParticleSystem>();
			StartCoroutine(Income());
		}
	}

	private IEnumerator Income()
	{
		while (true)
		{
			yield return new WaitForSeconds(10f);
			if (!psMoney.isPlaying)
			{
				psMoney.Play();
			}
			SideMenuManager.ChangeMoney(200f);
		}
	}
}
