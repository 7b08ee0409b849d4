/*
 * Sends any collision on a child collider to the parent's MissileDetection.BlowUp and logs it.
 */
using UnityEngine;

public class RocketChildCollider : MonoBehaviour {

	MissileDetection script;

	void Start ()
    {
		script = gameObject.transform.parent.gameObject.GetComponent<MissileDetection>();
		Debug.Log("start");
	}
	
	void OnCollisionEnter(Collision col)
    {
		script.BlowUp();
		Debug.Log("detected");
	}
}
