/*
 * Guides a moving object using its velocity and its distance from the origin. StartStabilize
 * caches the ForceController and Rigidbody, then a coroutine re-checks every 0.05 seconds while
 * bStabilize stays true. On the server, any collision deploys the object through BaseCreator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stabilizer : MonoBehaviour
{
	public bool bStabilize;
	ForceController controller;
	Rigidbody rb;
	float delay = 0.05f;

	public void StartStabilize()
	{
		controller = gameObject.GetComponent<ForceController>();
		rb = gameObject.GetComponent<Rigidbody>();
		bStabilize = true;
		StartCoroutine(Stabilize());
	}
	IEnumerator Stabilize()
	{
		float time = 2;
		while(bStabilize)
		{
			time -= delay;
			RaycastHit hit;
			// The ray points from the object toward the z axis, flattened to the x-y plane.
			if (Physics.Raycast(transform.position, new Vector3(-transform.position.x, -transform.position.y, 0), out hit, Mathf.Infinity))
			{
				float distance = Vector2.Distance(transform.position, hit.collider.gameObject.transform.position);
				// Acts only while heading inward. At (30,0) with velocity (-5,0), 900 > 625, so it
				// acts. With velocity (5,0) the sum is 1225, so it does nothing.
				if (transform.position.sqrMagnitude > (rb.velocity + transform.position).sqrMagnitude)
				{
					gameObject.transform.rotation = Quaternion.Euler(CameraManager.GetRelativeRotation(rb.velocity + transform.position, transform.position) + 90, 90, 0);
					// Within 24 units of zero it blows up. Beyond 20 units from the hit object's
					// centre it thrusts above speed 8. Closer than that, it shows exhaust and
					// thrusts above speed 3.
					if(Generate.GetDistFromZero(transform.position) <= 24)
					{
						SideMenuManager.MyPlayer.BlowUp(gameObject);
					}
					else if(distance > 20)
					{
						if(rb.velocity.magnitude > 8)
						{
							controller.Thrust();
						}
					}
					else
					{
						controller.OnExhaust (true, true);
						if (rb.velocity.magnitude > 3)
						{
							controller.Thrust();
						}
					}
				}
			}
			yield return new WaitForSeconds(delay);
		}
	}

    public void OnCollisionEnter(Collision collision)
    {
        if(NetManager.isServer)
            gameObject.GetComponent<BaseCreator>().Deploy();
    }
}
