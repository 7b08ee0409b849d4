/*
 * Tracks a networked health value for a static body and turns damage into release and destruction.
 * Health changes go through ChangeHealth, and the synced value's hook unfreezes the body at a
 * quarter of fHealth or less, and also sets bDeath at zero or below. Unfreezing releases the
 * Rigidbody, hands control to Forces.UnFrozen and schedules death five seconds later unless Freeze
 * cancels it. Death shrinks the object, removes it from its team's turret list if it is a turret,
 * then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public class CollisionDetect : NetworkBehaviour
{
	public float fHealth;
	[SyncVar (hook= "OnHealthChange")]
	public float fCurrentHealth;
	private bool bPDeath;
	
	public float fDecrease;
	public bool bSurface;
	public bool bUnFreeze;
	
	// Use this for initialization
	void Start ()
	{
		bPDeath = false;
		fCurrentHealth = fHealth;
		// A zero rate would make Death shrink by nothing and never finish, so it falls back to 1.
		if(fDecrease == 0)
		{
			fDecrease = 1;
		}
	}
	
	public bool bDeath
	{
		get 
		{
			return bPDeath;
		}
		
		set
		{
			// Only true is acted on, so setting false never revives the object, and the bPDeath
			// guard makes the Death coroutine start once.
			if(value == true)
			{
				if(!bPDeath)
				{
					bPDeath = true;
					StartCoroutine("Death");
				}
				
			
			}
		}
	}
	
	//Makes object shrink and implode
	public IEnumerator Death()
	{
		// Each 0.2 s every axis loses fDecrease*0.2; with scale 1 and fDecrease 1 that takes about
		// five steps, and the loop ends once any axis goes negative.
		while(this.transform.localScale.x >=0 && this.transform.localScale.y >= 0 && this.transform.localScale.z >= 0)
		{
				this.transform.localScale = new Vector3(this.transform.localScale.x - (fDecrease* 0.2f), this.transform.localScale.y- (fDecrease *0.2f), this.transform.localScale.z - (fDecrease * 0.2f));
				yield return new WaitForSeconds(0.2f);
		}
		
		//DeReference from team list of turrets
		if(this.gameObject.GetComponent<Turret>() != null)
		{
			TeamManager.Teams[this.gameObject.GetComponent<Turret>().iTeam].RemoveTurret(this.gameObject);
		}
		
		Destroy(this.gameObject);
		

	}
	
	public void UnFreeze()
	{
		if(!bUnFreeze)
		{
			this.gameObject.layer = 14;
		
			this.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			// Leaves movement only in the X/Y plane and rotation only about X.
			this.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			this.gameObject.isStatic = false;
			
			bUnFreeze = true;
			//Start to accelerate
			if(this.gameObject.GetComponent<Forces>() != null)
			{
				this.gameObject.GetComponent<Forces>().UnFrozen();
			}
			
			// Started by name so that Freeze can stop it by the same name.
			StartCoroutine("TimeToDie");
		}
	}

	IEnumerator TimeToDie()
	{
		yield return new WaitForSeconds(5);
		bDeath = true;
	}
	
	public void Freeze()
	{
		this.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		bUnFreeze = false;
		StopCoroutine("TimeToDie");

	}

	public void ChangeHealth(float Health)
	{	
		fCurrentHealth = fCurrentHealth + Health;
	}

	public void OnHealthChange(float health)
	{
		// A hook replaces the synced assignment on clients, so it keeps the new value itself.
		fCurrentHealth = health;
		// With fHealth 100, a value of 25 only unfreezes, while 0 or below unfreezes and also
		// starts death.
		if(health <= fHealth/4 && health > 0)
		{
			UnFreeze();
		}
		else if(health <= 0)
		{
			UnFreeze();
			bDeath = true;
		}
	}
}
