/*
 * Reports whether a collider is inside this trigger; any exit clears the flag, even while other
 * colliders remain inside.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{

	bool                trigger;
	public int          ID;
	void OnTriggerEnter(Collider other)
	{
		trigger = true;
	}

	void OnTriggerExit(Collider other)
	{
		trigger = false;
	}

	public bool isTrigger()
	{
		return trigger;
	}
}
