using UnityEngine;

public class FadeIn : MonoBehaviour {
	Vector3 initialPosition;
	public float fZ;
	public float fSpeed;
	float fRandom;

	// Use this for initialization
	void Start () {
		// The start Z is kept as the lower bound for the slide.
		initialPosition = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);	
		// Adding 1–10 to the speed staggers objects so they don't move in step.
		fRandom = Random.Range(1f, 10f);
		fSpeed += fRandom;
	}
	
	// Update is called once per frame
	void Update () {
		float dist = fZ;
		// Slides from fZ down to the start Z, a step a frame, keeping where it got to in fZ.
		if(dist - fSpeed*Time.deltaTime> initialPosition.z)
		{
			dist -= fSpeed*Time.deltaTime;
			fZ = dist;
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, dist);
			Debug.Log("hi");
		}
	}
}
