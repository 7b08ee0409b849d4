/*
 * Opens on start; after 60 s it closes, polls every 0.5 s until layer 0 reaches ForcefieldClose,
 * and the server destroys it. Meanwhile the server blows up entering missiles not from the current
 * turn's team.
 */
using System.Collections;
using UnityEngine;

public class ForceField : MonoBehaviour
{
	private Animator aAnimate;

	private void Start()
	{
		aAnimate = gameObject.GetComponent<Animator>();
		aAnimate.SetBool("bOpen", true);
		StartCoroutine(LifeTime());
	}

	private IEnumerator LifeTime()
	{
		yield return new WaitForSeconds(60f);
		aAnimate.SetBool("bOpen", false);
		while (!aAnimate.GetCurrentAnimatorStateInfo(0).IsName("ForcefieldClose"))
		{
			yield return new WaitForSeconds(0.5f);
		}
		if (NetManager.isServer)
		{
			Destroy(gameObject);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (NetManager.isServer && other.tag == "Missile" && other.GetComponent<MissileDetection>().ParentTeam.TeamID != TeamManager.TurnID)
		{
			other.GetComponent<MissileDetection>().BlowUp();
		}
	}
}
