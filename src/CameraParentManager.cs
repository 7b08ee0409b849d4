/*
 * Rotates the camera parent about z from shared static state in one of three modes. DegreeTarget
 * turns it toward a fixed angle, or a target's angle, with constant acceleration over a set time,
 * then hands over to DynamicTarget if a target was given, or else to free rotation. DynamicTarget
 * keeps the parent aimed at the target's angle around the origin every physics step, and free
 * rotation follows the Q and E keys at 50 degrees a second.
 */
using UnityEngine;

public class CameraParentManager : MonoBehaviour
{
	private static bool bTarget;

	public static bool bDegreeTarget;

	public static bool bDynamicTarget;

	private static bool bFreeRotate;

	private static float fAngle;

	private static float fTime;

	public static GameObject gTarget;

	private static float fCountdown;

	private static float fRotateSpeed;

	private static float fDistance;

	private float fCalculatedAngle;

	private void FixedUpdate()
	{
		if (bTarget)
		{
			if (gTarget != null)
			{
				fAngle = GetRelativeRotation(gTarget);
			}
			if (bDegreeTarget)
			{
				// Inside FixedUpdate, Time.deltaTime is the fixed step.
				fCountdown -= Time.deltaTime;
				if (fCountdown > 0f)
				{
					// 360 minus z is how far the parent has already turned clockwise; it keeps
					// turning while that plus the next step stays short of fAngle.
					if (360f - transform.eulerAngles.z + fRotateSpeed * Time.deltaTime < fAngle || (transform.eulerAngles.z == 0f && fRotateSpeed * Time.deltaTime < fAngle) || (fAngle == 0f && 360f - transform.eulerAngles.z + fRotateSpeed * Time.deltaTime < 360f))
					{
						// Constant acceleration 2d/t² covers fDistance from rest in fTime: 90
						// degrees in 2 s gives 45 degrees per second squared.
						fRotateSpeed += 2f * fDistance / (fTime * fTime) * Time.deltaTime;
						transform.Rotate(new Vector3(0f, 0f, -fRotateSpeed * Time.deltaTime));
					}
					else
					{
						// Snaps to one degree past the exact target angle rather than stepping on.
						transform.eulerAngles = new Vector3(0f, 0f, 360f - fAngle - 1f);
					}
				}
				else
				{
					bDegreeTarget = false;
					bTarget = false;
					bFreeRotate = true;
					// DynamicTarget sets bTarget again, so free rotation only takes over when
					// there is no target.
					if (gTarget != null)
					{
						DynamicTarget(gTarget);
					}
				}
			}
			else if (bDynamicTarget && gTarget != null)
			{
				if (gTarget.transform.position.x > 0f)
				{
					if (gTarget.transform.position.y > 0f)
					{
						fCalculatedAngle = Mathf.Atan(gTarget.transform.position.x / gTarget.transform.position.y) / (Mathf.PI * 2f) * 360f;
						transform.eulerAngles = new Vector3(0f, 0f, -fCalculatedAngle);
					}
					else if (gTarget.transform.position.y < 0f)
					{
						fCalculatedAngle = Mathf.Atan(-gTarget.transform.position.y / gTarget.transform.position.x) / (Mathf.PI * 2f) * 360f + 90f;
						transform.eulerAngles = new Vector3(0f, 0f, -fCalculatedAngle);
					}
				}
				else if (gTarget.transform.position.x < 0f)
				{
					if (gTarget.transform.position.y < 0f)
					{
						fCalculatedAngle = Mathf.Atan(-gTarget.transform.position.x / -gTarget.transform.position.y) / (Mathf.PI * 2f) * 360f + 180f;
						transform.eulerAngles = new Vector3(0f, 0f, -fCalculatedAngle);
					}
					else if (gTarget.transform.position.y > 0f)
					{
						fCalculatedAngle = Mathf.Atan(gTarget.transform.position.y / -gTarget.transform.position.x) / (Mathf.PI * 2f) * 360f + 270f;
						transform.eulerAngles = new Vector3(0f, 0f, -fCalculatedAngle);
					}
				}
				// A target lying exactly on an axis matches no branch and leaves the rotation as
				// it was.
				fCalculatedAngle = 0f;
			}
		}
		else if (bFreeRotate)
		{
			if (Input.GetKey(KeyCode.E))
			{
				transform.Rotate(new Vector3(0f, 0f, -50f * Time.deltaTime));
			}
			else if (Input.GetKey(KeyCode.Q))
			{
				transform.Rotate(new Vector3(0f, 0f, 50f * Time.deltaTime));
			}
		}
	}

	public static void DegreeTarget(float Time, float Angle = -1f, GameObject Target = null)
	{
		fRotateSpeed = 0f;
		bDegreeTarget = true;
		bDynamicTarget = false;
		bTarget = true;
		gTarget = Target;
		if (gTarget != null)
		{
			fAngle = GetRelativeRotation(gTarget);
		}
		else
		{
			fAngle = Angle;
		}
		fTime = Time;
		fCountdown = Time;
		if (fAngle == 0f)
		{
			fDistance = GameObject.FindGameObjectWithTag("CameraParent").transform.eulerAngles.z;
		}
		else if (GameObject.FindGameObjectWithTag("CameraParent").transform.eulerAngles.z == 0f)
		{
			fDistance = fAngle;
		}
		else
		{
			// A parent at z 300 has turned 60 degrees, so a target angle of 150 leaves a distance
			// of 90.
			fDistance = fAngle - (360f - GameObject.FindGameObjectWithTag("CameraParent").transform.eulerAngles.z);
		}
	}

	public static void DynamicTarget(GameObject Target)
	{
		bDynamicTarget = true;
		bDegreeTarget = false;
		bTarget = true;
		gTarget = Target;
		CameraManager.bDynamicView = true;
		Camera.main.GetComponent<CameraManager>().gDynamicTarget = gTarget;
	}

	public static float GetRelativeRotation(GameObject Target, Vector3 ReferencePoint = default(Vector3))
	{
		return GetRelativeRotation(Target.transform.position, ReferencePoint);
	}

	/// <summary>
	/// Returns the clockwise angle from +y in degrees, 0 to 360: (1,1) gives 45, (1,-1) 135,
	/// (-1,-1) 225 and (-1,1) 315.
	/// </summary>
	public static float GetRelativeRotation(Vector3 Target, Vector3 ReferencePoint = default(Vector3))
	{
		// Zero coordinates are nudged by 1e-5 so points on the axes through the origin fall in a
		// quadrant, (0,-5) giving about 180; a coordinate equal to a non-zero reference still
		// returns 0.
		if (Target.x == 0f)
		{
			Target.x += 1E-05f;
		}
		if (Target.y == 0f)
		{
			Target.y += 1E-05f;
		}
		if (Target.x > ReferencePoint.x && Target.y > ReferencePoint.y)
		{
			return Mathf.Atan((Target.x - ReferencePoint.x) / (Target.y - ReferencePoint.y)) / (Mathf.PI * 2f) * 360f;
		}
		if (Target.x > ReferencePoint.x && Target.y < ReferencePoint.y)
		{
			return Mathf.Atan((ReferencePoint.y - Target.y) / (Target.x - ReferencePoint.x)) / (Mathf.PI * 2f) * 360f + 90f;
		}
		if (Target.x < ReferencePoint.x && Target.y < ReferencePoint.y)
		{
			return Mathf.Atan((ReferencePoint.x - Target.x) / (ReferencePoint.y - Target.y)) / (Mathf.PI * 2f) * 360f + 180f;
		}
		if (Target.x < ReferencePoint.x && Target.y > ReferencePoint.y)
		{
			return Mathf.Atan((Target.y - ReferencePoint.y) / (ReferencePoint.x - Target.x)) / (Mathf.PI * 2f) * 360f + 270f;
		}
		return 0f;
	}
}
