/*
 * Fires a timed ray from a satellite at whatever lies toward the world origin, paying the owning
 * team for hits. Start turns the satellite to face the centre, stops the ray particles, creates an
 * inactive explosion and starts FaceCenter. FaceCenter runs about fTimeLeft/fDelay ticks,
 * re-aiming and calling Fire on each tick. Fire applies damage only on the server and moves the
 * explosion on clients. When time runs out, the earnings go to one client and the server blows the
 * satellite up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public class Satellite : NetworkBehaviour
{
	private float fRelativeAngle;
	private float fDelay = 0.1f;
	public float fTimeLeft = 5;
	private ParticleSystem pChildRay;
	private RaycastHit rHit;
	
	
	
	public int iMaxRange;
	public float fDamage;
	public GameObject gExplosion;
	private GameObject gExplosionInstance;
	private Vector3 vDirection;
	public LayerMask typeCast;
	
	private float money;
	private float fDirectionAngle;
	
	
	
	private float GetDirectionAngle()
	{
		fRelativeAngle = CameraParentManager.GetRelativeRotation(this.gameObject, Vector3.zero);
		// Cached in fDirectionAngle, which GetOldDirectionAngle returns without recomputing.
		fDirectionAngle = 360 - fRelativeAngle;
		return fDirectionAngle;
	}
	
	private float GetOldDirectionAngle()
	{
		return fDirectionAngle;
	}
	
	private Vector3 RayDirection
	{
		get
		{
			// A world point iMaxRange units along the local back axis; the getter recomputes it on
			// every read, so a value set through the setter lasts only until the next read.
			vDirection = this.gameObject.transform.TransformPoint(Vector3.back * iMaxRange);
			return vDirection;
		}
		
		set
		{
			vDirection = value;	
		}
	}
	
	// Use this for initialization
	void Start () {
		
		//To point in direction of the center of the earth
		fRelativeAngle = CameraParentManager.GetRelativeRotation(this.gameObject, Vector3.zero);
		if(fRelativeAngle!=0)
		{
			// Only the Z rotation is set, which keeps the satellite turning in the X/Y plane.
			this.transform.eulerAngles = new Vector3(0f, 0f, 360f-fRelativeAngle);
		}
		
		pChildRay = this.gameObject.GetComponentInChildren<ParticleSystem>();
		pChildRay.Stop();
		
		gExplosionInstance = Instantiate(gExplosion, this.transform.position, Quaternion.identity);
		gExplosionInstance.SetActive(false);
		StartCoroutine(FaceCenter());
		
	}
	
	
	
	IEnumerator FaceCenter()
	{
		gExplosionInstance.SetActive(true);
		gExplosionInstance.AddComponent<TimeToDie>();
		TimeToDie timeToDie = gExplosionInstance.GetComponent<TimeToDie>();
		// The explosion outlives the firing by half a second.
		timeToDie.fCountDown = fTimeLeft + 0.5f;
		timeToDie.fShrinkSpeed = 5;
		
		
		// With fTimeLeft 5 and fDelay 0.1 this runs roughly 50 ticks.
		while (fTimeLeft > 0)
		{			
			//Store Time Left
			fTimeLeft -= fDelay;
			
			fRelativeAngle = CameraParentManager.GetRelativeRotation(this.gameObject, Vector3.zero);
			if(fRelativeAngle!=0)
			{
				this.transform.eulerAngles = new Vector3(0f, 0f, 360f-fRelativeAngle);
			}
			
			
			
			
			Fire();

                
            yield return new WaitForSeconds(fDelay);
			}
			
			// Money is paid once, after firing ends, and only to the owning team's connection. A
			// no-team satellite's earnings, or those of a team without a connection, are dropped.
			if(!this.gameObject.GetComponent<MissileDetection>().bNoTeam)
			{
				Team parentTeam = this.gameObject.GetComponent<MissileDetection>().ParentTeam;
				// The connection index is taken to be the team ID; the count check keeps the index
				// in range.
				if(parentTeam.TeamID < NetManager.connections.Count)
					this.TargetChangeMoney(NetManager.connections[parentTeam.TeamID], money);
				money = 0;
			}
			
			
			pChildRay.Stop();
			
			if(NetManager.isServer)
			{
				this.gameObject.GetComponent<MissileDetection>().BlowUp();
			}
	}
	
	[TargetRpc]
	public void TargetChangeMoney(NetworkConnection conn, float money)
	{
		
		SideMenuManager.ChangeMoney(money);
	}
	
	[ClientRpc]
	public void RpcChangeExplosionPos(Vector3 pos)
	{
		if(gExplosionInstance != null)
		{
			gExplosionInstance.transform.position = pos;
		}
			
	}
	
	private void Fire()
	{		
		if(!pChildRay.isPlaying)
		{
			pChildRay.Play();
		}
		
		// The ray points toward the origin with Z dropped, not along the facing, so it aims at the
		// centre whatever the rotation; typeCast picks which layers it can hit.
		if(Physics.Raycast(this.transform.position, new Vector3(-this.transform.position.x, -this.transform.position.y, 0).normalized, out rHit, iMaxRange, typeCast))
		{
			if(NetManager.isServer)
			{
				if(rHit.collider.gameObject != null)
				{
					// Per tick with fDamage 20, a surface earns 2, a base earns 20 and a missile a
					// flat 100.
					if(rHit.collider.gameObject.tag == "Surface")
					{
						// Moves the explosion to the hit object's position, not to the ray's hit
						// point.
						RpcChangeExplosionPos(rHit.collider.gameObject.transform.position);
						rHit.collider.gameObject.GetComponent<CollisionDetect>().ChangeHealth(-fDamage);
						money += fDamage/10;
					}
					else if(rHit.collider.gameObject.tag == "Missile")
					{
						RpcChangeExplosionPos(rHit.collider.gameObject.transform.position);
							rHit.collider.gameObject.GetComponent<MissileDetection>().BlowUp();
							money += 100;
					}
					else if(rHit.collider.gameObject.tag == "Base")
					{
						RpcChangeExplosionPos(rHit.collider.gameObject.transform.position);
							rHit.collider.gameObject.GetComponent<CollisionDetect>().ChangeHealth(-fDamage);
							Generate.CheckBaseIntegrity(rHit.collider.gameObject.transform.parent.gameObject, gameObject.GetComponent<MissileDetection>().ParentTeam.TeamID);
							money += fDamage;
	
					}
				}
			
			}
		
		}
		
		
	}
}
