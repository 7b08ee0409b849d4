/*
 * Runs, on the server, a pool of five munitions and a loop that picks enemy rockets and fires
 * pooled rounds at them through client RPCs. Start fills the pool with plain or tracking munitions
 * and starts the matching loop. Once a second the loop either re-acquires a target with FindTarget
 * and pushes it to clients, or, if the target is within 30 units, fires every inactive round two
 * seconds apart. Clients keep their own copy of Target from RpcChangeTarget, and RpcFire and
 * RpcTrackingFire hand that copy to each round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public class Turret : NetworkBehaviour {
	
	public GameObject gMunition;
	public GameObject gTrackingMunition;
	private float fCountDown;
	
	private GameObject Target;
	private GameObject Bullet;
	public int iTeam;
	
	public bool bTrack;
	
	private int iCount;
	private int iCount2;
	
	
	
	private List<GameObject> Bullets;
	
	// Use this for initialization
	void Start () {
		
		if(NetManager.isServer)
		{
			Bullets = new List<GameObject>();
			
		
			if(bTrack == false)
			{
		
				for(int i = 0; i<5; i++)
				{
					Bullets.Add(Instantiate(gMunition, this.transform.position, Quaternion.identity));
						// Spawning makes the pooled object exist on clients so that later RPCs can
						// refer to it.
						NetworkServer.Spawn(Bullets[Bullets.Count-1]);
				}
				StartCoroutine(Fire());
			}
			else
			{
				for(int i = 0; i<5; i++)
						{
							Bullets.Add(Instantiate(gTrackingMunition, this.transform.position, Quaternion.identity));
								NetworkServer.Spawn(Bullets[Bullets.Count-1]);
						}
						StartCoroutine(TrackingFire());
			}
		}
	}
	
	[ClientRpc]
	public void RpcSetParent(GameObject obj)
	{
		obj.transform.parent = this.gameObject.transform;
	}
	
	

	
	IEnumerator Fire()
	{
		while(true)
		{
		if(Target != null)
		{
			// Targets are picked within 60 units but fired on only within 30; one at 45 is kept
			// only if FindTarget finds it again.
			if(Vector3.Distance(this.gameObject.transform.position, Target.transform.position) < 30)
			{
				// A local counter, separate from the field of the same name that FindTarget uses.
				int iCount = 0;
				while(iCount<Bullets.Count)
				{
					
					// An inactive round counts as free to fire; active ones are skipped.
					if(!Bullets[iCount].activeSelf)
					{
						RpcFire(Bullets[iCount]);
						yield return new WaitForSeconds(2);
					}
					
					iCount++;
				}
			}
			else
			{
				Target = FindTarget();
				RpcChangeTarget(Target);
			}
		}
		else
		{
			Target = FindTarget();
			RpcChangeTarget(Target);
			
		}
		
		yield return new WaitForSeconds(1);
		}
	}
	
	[ClientRpc]
	public void RpcChangeTarget(GameObject target)
	{
		Target = target;
	}
	
	[ClientRpc]
	public void RpcFire(GameObject obj)
	{
		obj.SetActive(true);
		// Uses this client's Target as last set by RpcChangeTarget.
		obj.GetComponent<Bullet>().Fire(Target);
	}
	
	[ClientRpc]
	public void RpcTrackingFire(GameObject obj)
	{
		obj.SetActive(true);
		obj.GetComponent<BulletTrack>().Fire(Target);
	}
	
	IEnumerator TrackingFire()
	{
		while(true)
		{
		if(Target != null)
		{
			if(Vector3.Distance(this.gameObject.transform.position, Target.transform.position) < 30)
			{
				int iCount = 0;
				while(iCount < Bullets.Count)
				{
					
					if(!Bullets[iCount].activeSelf)
					{
						RpcTrackingFire(Bullets[iCount]);
						yield return new WaitForSeconds(2);
					}
					
					iCount++;
				}
			}
			else
			{
				Target = FindTarget();
				RpcChangeTarget(Target);
			}
		}
		else
		{
			Target = FindTarget();
			RpcChangeTarget(Target);
		}
		
		yield return new WaitForSeconds(1);
		
		}
	}
	
	private GameObject FindTarget()
	{
		// Returns the first non-null rocket within 60 units from any team but iTeam, scanning
		// teams and then rockets in index order, so it is not the nearest; returns null when none
		// is found.
		iCount = 0;
		while(iCount<TeamManager.Teams.Count)
		{
			if(iCount != iTeam)
			{
				
				iCount2 = 0;
				while(iCount2<TeamManager.Teams[iCount].Rockets.Count)
				{
					if(TeamManager.Teams[iCount].Rockets[iCount2] != null)
					{
						if((Vector3.Distance(this.gameObject.transform.position, TeamManager.Teams[iCount].Rockets[iCount2].transform.position)<60))
						{
							return TeamManager.Teams[iCount].Rockets[iCount2];
						}
					}
					iCount2++;
				}
			}
			iCount++;
		}
		return null;
	}
	
}
