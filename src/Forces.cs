/*
 * Pushes a Rigidbody toward the world origin in fixed ticks once it has been released. Start puts
 * the body to sleep. Without a CollisionDetect it then polls until something moves it; with one it
 * stays static until CollisionDetect calls UnFrozen. Either path wakes the body, sets the synced
 * bLeftTheNest and starts ApplyForce, which adds a force every fDelay seconds, with the force
 * chosen by distance and position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public class Forces : NetworkBehaviour {
	
	private Rigidbody rb;
	private Vector3 vSetPos;
	public float fUncertainty;
	[SyncVar]
	public bool bLeftTheNest;
	public float fDistanceFromZero;
	public float fForce = 500000;
	private Vector3 velocity;
	private bool bSleep;
	public float fDelay;
	public bool bDynamicForce;


	//This script is for control and sleep of the forces controlling bullets, missiles, and flame effects

	// Use this for initialization
	void Start () {
		// Zero falls back to 0.08 s, the tick ApplyForce uses both for its wait and to scale its
		// force.
		if(fDelay == 0)
		{
			fDelay = 0.08f;
		}
		rb = this.GetComponent<Rigidbody>();
		vSetPos = this.transform.position;
		Sleep = true;
		if(this.gameObject.GetComponent<CollisionDetect>() == null)
		{
			StartCoroutine("CheckMove");
		}
		else
		{
			this.gameObject.isStatic = true;
		}
		
		
	}
	
	// ================= NON - NETWORKING ================= //
	public bool Sleep
	{
		get
		{
			return bSleep;
		}
		
		set
		{
			// bSleep always takes the new value; the Rigidbody is told to sleep or wake only when
			// its current state differs.
			if(value == true)
			{
				if(!rb.IsSleeping())
				{
					bSleep = value;
					rb.Sleep();
				}
				bSleep = value;
			}
			else	
			{
				if(rb.IsSleeping())
				{
					bSleep = value;
					rb.WakeUp();
				}
				bSleep = value;
				
			}
		}
	}

	
	
	
	IEnumerator ApplyForce()
	{
		if(bDynamicForce)
		{
			while(true)
			{
				fDistanceFromZero = Generate.GetDistFromZero(this.transform.position);
				velocity = rb.velocity;
				if(fDistanceFromZero <= 24)
				{
					// The magnitude works out to (fForce - 720000)/fDistanceFromZero, so with the
					// default 500000 at distance 20 it is -11000 and pushes outward, while
					// -velocity*1000 damps motion. Every force is multiplied by fDelay, so a
					// longer tick gives a bigger push.
					rb.AddForce((((new Vector3(0,0,0)-this.transform.position).normalized * (fForce/fDistanceFromZero - 24/fDistanceFromZero * 30000)) - velocity * 1000) * fDelay);
				}
				else if(this.transform.position.y > 80 || this.transform.position.y < -80 || this.transform.position.x > 120 || this.transform.position.x < -130)
				{
					// Outside the box x -130..120, y -80..80 the distance cancels out, giving
					// fForce/10, which is 50000 for the default, times fDelay.
					rb.AddForce(((new Vector3(0,0,0)-this.transform.position).normalized * (fForce/fDistanceFromZero) * (fDistanceFromZero/10)) * fDelay);	
				}
				else
				{
					rb.AddForce(((new Vector3(0,0,0)-this.transform.position).normalized * (fForce/fDistanceFromZero)) * fDelay);
				}
				yield return new WaitForSeconds(fDelay);
			}
		//Simpler force for small missiles1
		}
		else
		{
			while(true)
			{
				fDistanceFromZero = Generate.GetDistFromZero(this.transform.position);
				velocity = rb.velocity;
				if(fDistanceFromZero <= 24)
				{
					rb.AddForce((((new Vector3(0,0,0)-this.transform.position).normalized * (fForce/fDistanceFromZero - 24/fDistanceFromZero * 30000)) - velocity * 1000) * fDelay);
				}
				else if(this.transform.position.y > 80 || this.transform.position.y < -80 || this.transform.position.x > 120 || this.transform.position.x < -130)
				{
					// Here the pull grows with distance: at 200 it equals fForce/10 times fDelay.
					rb.AddForce(((new Vector3(0,0,0)-this.transform.position).normalized * (fDistanceFromZero/2000) * fDelay) * fForce);
				}
				else
				{
					// A constant pull of fForce/36 in the middle zone, whatever the distance.
					rb.AddForce(((new Vector3(0,0,0)-this.transform.position).normalized * (fForce/36)) * fDelay);
				}
				yield return new WaitForSeconds(fDelay);
			}
		}
		
	}
	
	IEnumerator CheckMove()
	{
		while(!bLeftTheNest)
		{
			// Leaves the loop without waiting once the body has moved, so ApplyForce starts in the
			// same frame.
			if(this.transform.position != vSetPos)
			{
				Sleep = false;
				bLeftTheNest = true;
			}
			else
			{
				yield return new WaitForSeconds(1);
			}
		}
		StartCoroutine("ApplyForce");
	}
	
	public void UnFrozen()
	{
		Sleep = false;
		bLeftTheNest = true;
		StartCoroutine("ApplyForce");
	}
}
