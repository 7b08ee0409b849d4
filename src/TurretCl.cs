/*
 * Holds a turret object with its angle and a Track flag.
 */
using UnityEngine;

public class TurretCl {
	public GameObject TurretObj {
		get;
		set;
	}

	public float Angle {
		get;
		set;
	}

	public bool Track {
		get;
		set;
	}
}
