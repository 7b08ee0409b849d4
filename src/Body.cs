using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Body : MonoBehaviour {

	private NeuralNet net;

	private float fitness;
	private float overallFitness;

	private RControl rControl;
	private GameObject target;
	private Rigidbody rb;
	private float originalDistance;

	private Trigger lTrigger;
	private Trigger rTrigger;

	private List<float> inputs;
	
	private float flightTime;

	private bool finished;

	public Body(NeuralNet net, GameObject target) {
		this.net = net;
		this.fitness = 1000;
		this.overallFitness = 0;
		this.inputs = new List<float> {
			0, 0, 0, 0, 0, 0, 0
		};
		this.rb = null;
		this.lTrigger = null;
		this.rTrigger = null;
		this.target = target;
	}

	public NeuralNet Net {
		get { return net; }
		set { this.net = value;}
	}

	public bool LeftTrigger {
		get { return lTrigger.isTrigger(); }
		set {}
	}

	public bool RightTrigger {
		get { return rTrigger.isTrigger(); }
		set {}
	}


	public float getFinalFitness() {
		return this.fitness;
	}

	public bool isFinished() {
		return this.finished;
	}

	public void setTarget(GameObject target) {
		this.target = target;
	}

	public GameObject getTarget() {
		return this.target;
	}

	public void resetFitness() {
		this.fitness = 1000;
	}

	public void setOverallFitness(float fit) {
		this.overallFitness = fit;
	}

	public float getOverallFitness() {
		return this.overallFitness;
	}

	public IEnumerator simulate(float maxTime, GameObject obj) {
		float timer;
		this.flightTime = 0;
		this.finished = false;

		HyperTan ht = new HyperTan();

		this.rb = obj.GetComponent<Rigidbody>();
		// Distances here are plain XY distances, so the fitness term built from them grows with the
		// miss linearly.
		this.originalDistance = Generate.GetDist(obj.transform.position, target.transform.position);
		this.rControl = obj.GetComponent<RControl>();

		CollisionDetector detect = obj.GetComponent<CollisionDetector>();
		//find left and right triggers
		Trigger[] triggers = obj.transform.GetComponentsInChildren<Trigger>();
		// The first two Trigger components found under the craft are taken as left then right;
		// with fewer than two this indexing throws.
		this.lTrigger = triggers[0];
		this.rTrigger = triggers[1];

		float timeOutside = 0;
		
		timer = 0;
		while (timer < maxTime) {

			float leftTrig = 0f;
			float rightTrig = 0f;

			//set the triggers
			if (lTrigger) {
				leftTrig = 1f;
			}

			if (rTrigger) {
				rightTrig = 1f;
			}

			//get local velocity
			Vector3 localVel = obj.transform.InverseTransformDirection(rb.velocity);

			//put input values into array
			this.inputs[0] = leftTrig;
			this.inputs[1] = rightTrig;
			//set angle relative to object to target
			this.inputs[2] = calculateAngleDirectDistance(obj, target) / 180f;
			// Rates and local speeds are squashed through HyperTan so large values stay in a
			// bounded range before reaching the net.
			this.inputs[3] = ht.CalcF(rb.angularVelocity.z);
			// Local y is negated so the sign of this input is flipped relative to the craft's
			// local up axis.
			this.inputs[4] = ht.CalcF(localVel.y * -1);
			this.inputs[5] = ht.CalcF(localVel.z);

			//horizontal distance calculation
			this.inputs[6] = calculateHeightComp(obj, target);

			//set inputs
			this.net.Input = inputs;

			//calculate outputs
			this.net.calc();
			List<float> output = net.Output;

			//activate thrust and torque
			this.rControl.Thrust(output[0]);
			this.rControl.Torque(output[1]);

			// The timer advances by the fixed 0.03 step rather than real elapsed time, matching
			// the WaitForSeconds below, so maxTime counts steps of 0.03.
			timer += 0.03f;

			if (detect.Collided) {
				// flightTime is overwritten on every step while Collided holds, so it ends as the
				// last colliding step's time, not the first.
				this.flightTime = timer;
			}

			float dist = Generate.GetDist(obj.transform.position, target.transform.position);
			// A distance above 1.5 counts as time spent outside the target area; it is
			// scaled by 10 below, so 2 seconds outside adds 20.
			if (dist > 1.5f) {
				timeOutside += 0.03f;
			}

			yield return new WaitForSeconds(0.03f);
		}

		if (obj == null) {
			Debug.Log(timer);
		}

		// Lower fitness ranks better, since select sorts ascending. Scaled by 10, 2 seconds outside
		// adds 20 here, penalising time away from the target.
		timeOutside *= 10;

		//apply to final fitness
		this.fitness = (Generate.GetDist(obj.transform.position, target.transform.position) * 4f) + (calculateAngleDistance(obj, target) * 10f) 
					   + Mathf.Abs(rb.angularVelocity.z * 4f) + ((1 - (flightTime / maxTime)) * 20) + timeOutside;

		// Destroy the gameObject
		Destroy(obj);

		// Callers poll isFinished to know when fitness is valid; it is set only after the craft is
		// destroyed.
		this.finished = true;
	}

	public IEnumerator simulate(GameObject obj) {

		HyperTan ht = new HyperTan();

		this.rb = obj.GetComponent<Rigidbody>();
		this.originalDistance = Generate.GetDist(obj.transform.position, target.transform.position);
		this.rControl = obj.GetComponent<RControl>();

		//find left and right triggers
		Trigger[] triggers = obj.transform.GetComponentsInChildren<Trigger>();
		this.lTrigger = triggers[0];
		this.rTrigger = triggers[1];

		// This loop has no time limit and runs until the rigidbody or target is destroyed; it is
		// used for live play, not scoring.
		while (rb != null && target != null) {

			float leftTrig = 0f;
			float rightTrig = 0f;

			//set the triggers
			if (lTrigger) {
				leftTrig = 1f;
			}

			if (rTrigger) {
				rightTrig = 1f;
			}

			//get local velocity
			Vector3 localVel = obj.transform.InverseTransformDirection(rb.velocity);

			//put input values into array
			this.inputs[0] = leftTrig;
			this.inputs[1] = rightTrig;
			//set angle relative to object to target
			this.inputs[2] = calculateAngleDirectDistance(obj, target) / 180f;
			this.inputs[3] = ht.CalcF(rb.angularVelocity.z);
			this.inputs[4] = ht.CalcF(localVel.y * -1);
			this.inputs[5] = ht.CalcF(localVel.z);

			//horizontal distance calculation
			this.inputs[6] = calculateHeightComp(obj, target);

			//set inputs
			this.net.Input = inputs;

			//calculate outputs
			this.net.calc();
			List<float> output = net.Output;

			//activate thrust and torque
			this.rControl.Thrust(output[0]);
			this.rControl.Torque(output[1]);

			// Both heading and height inputs within ±0.009 count as being on the target, and the
			// craft blows itself up there.
			if (inputs[2] < 0.009f && inputs[2] > -0.009f && inputs[6] < 0.009f && inputs[6] > -0.009f) {
				obj.GetComponent<MissileDetection>().BlowUp();
			}

			yield return new WaitForSeconds(0.03f);
		}
	}

	/*
	 * a function to simulate the bomber
	 */
	public IEnumerator simulateCarrier(float maxTime, GameObject obj) {
		this.flightTime = 0;
		this.finished = false;

		HyperTan ht = new HyperTan();

		this.rb = obj.GetComponent<Rigidbody>();
		this.originalDistance = Generate.GetDist(obj.transform.position, target.transform.position);
		this.rControl = obj.GetComponent<RControl>();

		BomberTrigger bTrigger = obj.GetComponent<BomberTrigger>();
		// detect stays null until a bomb is released, and it is read only in the released branch.
		CollisionDetector detect = null;

		//find left and right triggers
		Trigger[] triggers = obj.transform.GetComponentsInChildren<Trigger>();
		this.lTrigger = triggers[0];
		this.rTrigger = triggers[1];

		float velMaxRange = 1f;
		float disMaxRange = 0.05f;

		float timeOutside = 0;
		
		float timer = 0;
		while (timer < maxTime) {

			float leftTrig = 0f;
			float rightTrig = 0f;

			//set the triggers
			if (lTrigger) {
				leftTrig = 1f;
			}

			if (rTrigger) {
				rightTrig = 1f;
			}

			//get local velocity
			Vector3 localVel = obj.transform.InverseTransformDirection(rb.velocity);

			//put input values into array
			this.inputs[0] = leftTrig;
			this.inputs[1] = rightTrig;
			//set angle relative to object to target
			this.inputs[2] = calculateAngleDirectDistance(obj, target) / 180f;
			this.inputs[3] = ht.CalcF(rb.angularVelocity.z);
			this.inputs[4] = ht.CalcF(localVel.y * -1);
			this.inputs[5] = ht.CalcF(localVel.z);

			//horizontal distance calculation
			this.inputs[6] = calculateHeightComp(obj, target);

			//set inputs
			this.net.Input = inputs;

			//calculate outputs
			this.net.calc();
			List<float> output = net.Output;

			//activate thrust and torque
			this.rControl.Thrust(output[0]);
			this.rControl.Torque(output[1]);

			timer += 0.03f;

			//bomb release
			if (!bTrigger.bReleased) {
				// A bomb is released only when the heading error is within ±0.05 of the scaled
				// range, that is 9 degrees; with a velocity range of 1 the velocity checks pass
				// for any squashed value strictly inside ±1.
				if (inputs[2] < disMaxRange && inputs[2] > -disMaxRange
					&& inputs[4] > -velMaxRange && inputs[4] < velMaxRange
					&& inputs[5] < velMaxRange && inputs[5] > -velMaxRange) {

					bTrigger.AIRelease();
					detect = bTrigger.gBomb.GetComponent<CollisionDetector>();
				}
			} else {
				if (detect.Collided) {
					this.flightTime = timer;
				}
			}

			float dist = Generate.GetDist(obj.transform.position, target.transform.position);
			if (dist > 1.5f) {
				timeOutside += 0.03f;
			}

			yield return new WaitForSeconds(0.03f);
		}

		timeOutside *= 10;

		float bombDropAccuracy = 0f;
		if (bTrigger.bReleased) {
			// The bomb's heading error is scaled by 30, and never releasing costs a flat 2000, so
			// any release usually scores better than none.
			bombDropAccuracy = calculateAngleDistance(bTrigger.gBomb, target) * 30;
		} else {
			bombDropAccuracy = 2000;
		}

		this.fitness = (Generate.GetDist(obj.transform.position, target.transform.position) * 4f) + (calculateAngleDistance(obj, target) * 10f) 
					   + Mathf.Abs(rb.angularVelocity.z * 4f) + ((1 - (flightTime / maxTime)) * 20) + timeOutside + bombDropAccuracy;

		if (bTrigger.bReleased) {
			// The bomb is destroyed only if one was released, because gBomb is used only after
			// AIRelease.
			Destroy(bTrigger.gBomb);
		}
		// Destroy the gameObject
		Destroy(obj);

		this.finished = true;
	}

	public IEnumerator simulateCarrier(GameObject obj, float heightMultiply = 1) {

		HyperTan ht = new HyperTan();

		this.rb = obj.GetComponent<Rigidbody>();
		this.originalDistance = Generate.GetDist(obj.transform.position, target.transform.position);
		this.rControl = obj.GetComponent<RControl>();

		BomberTrigger bTrigger = obj.GetComponent<BomberTrigger>();
		CollisionDetector detect = null;
		//find left and right triggers
		Trigger[] triggers = obj.transform.GetComponentsInChildren<Trigger>();
		this.lTrigger = triggers[0];
		this.rTrigger = triggers[1];

		// In live play only the heading is checked before release, with ±0.01, about 1.8 degrees.
		float disMaxRange = 0.01f;

		while (rb != null && target != null) {

			float leftTrig = 0f;
			float rightTrig = 0f;

			//set the triggers
			if (lTrigger) {
				leftTrig = 1f;
			}

			if (rTrigger) {
				rightTrig = 1f;
			}

			//get local velocity
			Vector3 localVel = obj.transform.InverseTransformDirection(rb.velocity);

			//put input values into array
			this.inputs[0] = leftTrig;
			this.inputs[1] = rightTrig;
			//set angle relative to object to target
			this.inputs[2] = calculateAngleDirectDistance(obj, target) / 180f;
			this.inputs[3] = ht.CalcF(rb.angularVelocity.z);
			this.inputs[4] = ht.CalcF(localVel.y * -1);
			this.inputs[5] = ht.CalcF(localVel.z);

			//horizontal distance calculation
			this.inputs[6] = calculateHeightComp(obj, target, heightMultiply);

			//set inputs
			this.net.Input = inputs;

			//calculate outputs
			this.net.calc();
			List<float> output = net.Output;

			//activate thrust and torque
			this.rControl.Thrust(output[0]);
			this.rControl.Torque(output[1]);

			if (!bTrigger.bReleased) {
				if (inputs[2] < disMaxRange && inputs[2] > -disMaxRange) {
					bTrigger.AIRelease();
					detect = bTrigger.gBomb.GetComponent<CollisionDetector>();
				}
			}

			yield return new WaitForSeconds(0.03f);
		}
	}

	public IEnumerator simulateLander(GameObject obj, float heightMultiply = 1) {

		HyperTan ht = new HyperTan();

		this.rb = obj.GetComponent<Rigidbody>();
		// target may be null here; without a target the loop below never runs.
		if (target != null) {
			this.originalDistance = Generate.GetDist(obj.transform.position, target.transform.position);
		}
		this.rControl = obj.GetComponent<RControl>();

		BaseCreator baseCreate = obj.GetComponent<BaseCreator>();
		CollisionDetectLander detect = obj.GetComponent<CollisionDetectLander>();
		//find left and right triggers
		Trigger[] triggers = obj.transform.GetComponentsInChildren<Trigger>();
		this.lTrigger = triggers[0];
		this.rTrigger = triggers[1];

		bool dropped = false;

		while (rb != null && target != null) {

			float leftTrig = 0f;
			float rightTrig = 0f;

			//set the triggers
			if (lTrigger) {
				leftTrig = 1f;
			}

			if (rTrigger) {
				rightTrig = 1f;
			}

			//get local velocity
			Vector3 localVel = obj.transform.InverseTransformDirection(rb.velocity);

			//put input values into array
			this.inputs[0] = leftTrig;
			this.inputs[1] = rightTrig;
			//set angle relative to object to target
			this.inputs[2] = calculateAngleDirectDistance(obj, target) / 180f;
			this.inputs[3] = ht.CalcF(rb.angularVelocity.z);
			this.inputs[4] = ht.CalcF(localVel.y * -1);
			this.inputs[5] = ht.CalcF(localVel.z);

			//horizontal distance calculation
			this.inputs[6] = calculateHeightComp(obj, target, heightMultiply);

			//set inputs
			this.net.Input = inputs;

			//calculate outputs
			this.net.calc();
			List<float> output = net.Output;

			//activate thrust and torque
			this.rControl.Thrust(output[0]);
			this.rControl.Torque(output[1]);

			// dropped keeps Deploy to a single call even though Collided stays true on later
			// steps.
			if (detect.Collided && !dropped) {
				dropped = true;
				baseCreate.Deploy();
				obj.GetComponent<MissileDetection>().bBlowUp = true;
			}

			yield return new WaitForSeconds(0.03f);
		}
	}

	//calculate angle distance between object and target
	public static float calculateAngleDistance(GameObject obj, GameObject target) {
		//get the object's angle
		float angleObj = CameraParentManager.GetRelativeRotation(obj, new Vector3(0, 0, 0));
		//get the target's angle
		float angleTar = CameraParentManager.GetRelativeRotation(target, new Vector3(0, 0, 0));

		float regDist;
		float compDist;

		//start the calculation
		if (angleObj <= angleTar) {
			regDist = angleTar - angleObj;
			angleObj += 360;

			compDist = angleObj - angleTar;
		} else {
			regDist = angleObj - angleTar;
			angleTar += 360;

			compDist = angleTar - angleObj;
		}

		if (regDist <= compDist) {
			return regDist;
		} else {
			return compDist;
		}
	}

	/// <summary>
	/// Same as the unsigned version but signed: positive when the target angle is reached by
	/// increasing the craft angle. Example: craft 350, target 10 gives +20; craft 10, target 350
	/// gives -20.
	/// </summary>
	public static float calculateAngleDirectDistance(GameObject obj, GameObject target) {
		//get the object's angle
		float angleObj = CameraParentManager.GetRelativeRotation(obj, new Vector3(0, 0, 0));
		//get the target's angle
		float angleTar = CameraParentManager.GetRelativeRotation(target, new Vector3(0, 0, 0));

		float regDist;
		float compDist;

		//start the calculation
		if (angleObj <= angleTar) {
			regDist = angleTar - angleObj;
			angleObj += 360;

			compDist = angleObj - angleTar;

			if (regDist <= compDist) {
				return regDist;
			} else {
				return -compDist;
			}
		} else {
			regDist = angleObj - angleTar;

			angleTar += 360;

			compDist = angleTar - angleObj;

			if (regDist <= compDist) {
				return -regDist;
			} else {
				return compDist;
			}
		}

	}

	/*
	 * Get the final height component
	 * 
	 * Get the height of the jet, and set the target's height to the
	 * larger of the two heights to make it visualize smooth falloff.
	 * 
	 * then find the currect ratio according to the jet's height
	 * 
	 * +1 means heading towards the base
	 * -1 means heading away from the base from max height (MAX BIAS RANGE)
	 */
	public static float calculateHeightComp(GameObject obj, GameObject tar, float biasMultiply = 1) {
		// 2.5 is subtracted from the jet's distance from the origin before comparing it with the
		// target height.
		float jetHeight = Generate.GetDistFromZero(obj.transform.position) - 2.5f;
		//bias the target so that it has a wider vision field .
		//if biasMultiply is 0, then the target area will always be 0 and the 
		//plane will rarely fly upwards for the bombing phase
		float tarHeight = Generate.GetDistFromZero(tar.transform.position) * biasMultiply;

		float heightComp;

		//heading towards base
		if (jetHeight < tarHeight) {
			// If tarHeight is 0 and the jet is below it, this divides by zero; with biasMultiply 0
			// the else branch gives -1 for any positive jet height.
			heightComp = (1 - (jetHeight / tarHeight));
		} else {
		//maintaining height / heading away from base
			heightComp = (1 - (tarHeight / jetHeight)) * -1;
		}

		return heightComp;
	}
}
