/*
 * Drives a rocket's Rigidbody and its particle effects. TakeOff runs a timed launch sequence, and
 * Thrust, TorqueLeft and TorqueRight each apply one frame's force scaled by 0.05. The effect
 * toggles play or stop locally and, when serverCall is true, pass the change on through
 * SideMenuManager.MyPlayer. Start passes false, so the initial stop is not passed on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ForceController : NetworkBehaviour {

	public bool UserControl;

	private Rigidbody rb;
	public float fThrust;
	public float fTorque;
	public ParticleSystem ThrustParticles;
	public ParticleSystem Exaust;

	void Start () {
		rb = GetComponent<Rigidbody>();
		ThrustParticlesOn (false, false);
	}

	public void TakeOff(float thrust)
	{
		StartCoroutine (ITakeOff (thrust));	
	}

	public void CollisionToggle(bool force, bool col)
	{
		SideMenuManager.MyPlayer.CollisionToggle (force, col, gameObject);
	}

	public void OnExhaust(bool toggle, bool serverCall = true)
	{
		// Acts only on a change of state, so repeated calls with the same toggle send nothing
		// more.
		if (!Exaust.isPlaying && toggle) {
			Exaust.Play();
			if (serverCall)
				SideMenuManager.MyPlayer.ToggleExhaust (gameObject, true);
		} else if (Exaust.isPlaying && !toggle) {
			Exaust.Stop ();
			if (serverCall)
				SideMenuManager.MyPlayer.ToggleExhaust (gameObject, false);
		}
	}

	/// <summary>
	/// Starts the exhaust, waits 0.05 s, gives an impulse along local z, and waits 0.3 s before
	/// turning collisions on. It then hands over to a Stabilizer if present, or else to the bomber
	/// trigger.
	/// </summary>
	private IEnumerator ITakeOff(float thrust)
	{
		OnExhaust (true);
		SideMenuManager.MyPlayer.StartExhaust (gameObject);
		yield return new WaitForSeconds (.05f);
		rb.AddRelativeForce (new Vector3 (0, 0, thrust), ForceMode.Impulse);
		yield return new WaitForSeconds (.3f);
		gameObject.GetComponent<ForceController> ().CollisionToggle (true, true); // turn collisions on & allow for client to turn off ForceField
		SideMenuManager.MyPlayer.ReadyToDie (gameObject, true);

		if (gameObject.GetComponent<Stabilizer> () != null)
			gameObject.GetComponent<Stabilizer> ().StartStabilize ();
		else if (gameObject.GetComponent<BomberTrigger>())
			SideMenuManager.MyPlayer.StartBomberTrigger(gameObject);
	}

	public void Thrust()
	{
		ThrustParticlesOn (true);
		// rb is null until Start has run, so forces are skipped before then.
		if (rb != null) {
			// e.g. fThrust 100 applies a force of 5 per call.
			rb.AddRelativeForce(new Vector3(0,0,fThrust * 0.05f), ForceMode.Force); // thrust
		}
	}

	public void TorqueLeft()
	{ 
		if (rb != null) {
			// Positive torque about z turns left; TorqueRight uses the negated value.
			rb.AddTorque (new Vector3 (0, 0, 1) * fTorque * 0.05f, ForceMode.Force); // torque
		}
	}

	public void TorqueRight()
	{
		if (rb != null) {
			rb.AddTorque (new Vector3 (0, 0, 1) * -fTorque * 0.05f, ForceMode.Force); // torque
		}
	}

	public void ThrustParticlesOn(bool Toggle, bool serverCall = true)
	{
		if (ThrustParticles != null) {
			if (Toggle) {
				if (!ThrustParticles.isPlaying) {
					ThrustParticles.Play ();
					if (serverCall)
						SideMenuManager.MyPlayer.ToggleThrustParticles (gameObject, true);
				}
			} else {
				if (ThrustParticles.isPlaying) {
					ThrustParticles.Stop ();
					if (serverCall)
						SideMenuManager.MyPlayer.ToggleThrustParticles (gameObject, false);
				}
			}
		}
	}
}
