using UnityEngine;

public class RControl : MonoBehaviour {
	
	//test if player has control of thruster and torque
	public bool UserControl;
	//reference to particle system
	public ParticleSystem ThrustParticles;
	//reference to rigidbody
	private Rigidbody rb;
	/// <summary>
	/// Scaled by 0.05 and |strength|: fThrust 100, strength -1 gives 5 forward, never backward.
	/// </summary>
	public float fThrust;
	public float fTorque;
	
	// Use this for initialization
	void Start () {
		// May be null without a Rigidbody; forces are then skipped.
		rb = GetComponent<Rigidbody>();
	}
	
	//function for rocket out thrust
	public void Thrust(float strength){
		//turn on particles
		ThrustParticlesOn(true);
		//apply force
		if(rb != null){
			//adds relative force to rocket 
			rb.AddRelativeForce(new Vector3(0,0, fThrust*0.05f*Mathf.Abs(strength)), ForceMode.Force);
		}
	}
	
	//function for rocket rotation
	public void Torque(float strength){
		//apply torque to Z axis
		if(rb != null){
			// World Z axis, not the rocket's own; strength keeps its sign so negative input spins
			// the other way.
			rb.AddTorque(Vector3.forward*fTorque*0.05f*strength, ForceMode.Force);
		}
	}
	
	//function to toggle particles
	public void ThrustParticlesOn(bool Toggle){
		if(Toggle){
			if(ThrustParticles.isPlaying == false)
				ThrustParticles.Play();
		} else {
			if(ThrustParticles.isPlaying == true)
				ThrustParticles.Stop();
		}
	}
}
