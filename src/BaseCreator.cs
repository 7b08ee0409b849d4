/*
 * Turns a landed rocket into a base or a piece of cargo on the server. OnCollisionEnter records
 * the last object touched until the rocket is rigidized. Deploy matches that object against the
 * generated surface list and passes the surface index and a rotation to DropCargo. DropCargo
 * either registers a new base with the team and the surface, or spawns the chosen cargo and has
 * clients colour and place it. A drop, or an unsuitable landing reported to the owning team, ends
 * with RpcRocketShrink, which scales the rocket down on every client and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BaseCreator : NetworkBehaviour {

	public int TeamID;
	public float fShrinkSpeed;

	public GameObject gSelectView;
	public GameObject gHealthBar;

	public GameObject gBase;
	public GameObject gTurret;
	public GameObject gLand;
	public GameObject gTurretTrack;
	public GameObject gForceField;
	public GameObject[] gCargo;

	/// <summary>
	/// Picks the outcome in DropCargo: 1 builds a base, any other value indexes gCargo, and 0 or 3
	/// are also registered as team turrets.
	/// </summary>
	public int iChosenCargo;
	private Vector3 vTopBlockPos;

	/// <summary>
	/// Set once a base or cargo has been placed; Deploy does nothing while it is true.
	/// </summary>
	private bool bPlaced;

	/// <summary>
	/// Once true, OnCollisionEnter stops replacing gLastCollisionGameObject, so the landing object
	/// stays fixed.
	/// </summary>
	private bool bRigidized;
	public float fBreakForce;

	private GameObject gLastCollisionGameObject;

	private MissileDetection missileScript;
	private Vector3 moonVelocity;

	void Start () {
		missileScript = gameObject.GetComponent<MissileDetection> ();
	}

	[Server]
	public void Deploy()
	{
		if (!bPlaced) {
			// Index into Generate.surfaceManager.surfaces, or -1 when the last contact is not a
			// usable surface.
			int surface = checkSurface (gLastCollisionGameObject);
			if (surface != -1) 
			{	
				float rot = -CameraManager.GetRelativeRotation(gLastCollisionGameObject.transform.position,Vector3.zero);	//work out rotation to add

				if (!bRigidized) {
					if (gLastCollisionGameObject.tag == "Surface" || gLastCollisionGameObject.tag == "Moon") {
						bPlaced = true;
						if (gLastCollisionGameObject.gameObject.tag == "Moon") {
							moonVelocity = gLastCollisionGameObject.gameObject.GetComponent<Rigidbody> ().velocity;
						}
						bRigidized = true;
						// TeamID is used as an index into NetManager.connections, so the
						// notification is skipped when there are too few connections for that
						// team.
						if (TeamID < NetManager.connections.Count) {
							TargetAddNotification (NetManager.connections [TeamID], "Base Created!");
						}

						DropCargo (surface, gLastCollisionGameObject, rot); // Drop cargo
					}
				}
				else if (bRigidized) {
					if (NetManager.connections.Count > TeamID) {
						TargetAddNotification (NetManager.connections [TeamID], "Already Placed");
					}
				}	
			} else {
				if (NetManager.connections.Count > TeamID) {
					TargetAddNotification (NetManager.connections [TeamID], "Suitable Land Not Found");
					RpcRocketShrink ();
				}
			}
		}
	}

	[TargetRpc]
	public void TargetAddNotification(NetworkConnection conn, string message)
	{
		Camera.main.GetComponentInChildren<SideMenuManager>().AddNotification(message);
	}

	[ClientRpc]
	public void RpcRocketShrink() 
	{	
		StartCoroutine (RocketShrink ());
	}

	private IEnumerator RocketShrink() 
	{
		// Shrinks all three axes by the same step each physics step and stops before the next step
		// would reach zero; e.g. fShrinkSpeed 2 with a 0.02 delta removes 0.04 per step, so a
		// scale of 1 takes about 25 steps.
		while (transform.lossyScale.x - fShrinkSpeed * Time.deltaTime > 0) {
			transform.localScale = new Vector3 (transform.localScale.x - fShrinkSpeed * Time.deltaTime, transform.localScale.y - fShrinkSpeed * Time.deltaTime, transform.localScale.z - fShrinkSpeed * Time.deltaTime);	
			yield return new WaitForFixedUpdate ();
		}
		Destroy (gameObject);
	}

	void OnCollisionEnter(Collision col)
	{
		if (!bRigidized)
			gLastCollisionGameObject = col.gameObject;
	}

	/// <summary>
	/// Returns the index of the generated surface whose surfaceObj is the parent of col. It only
	/// checks objects tagged Surface whose CollisionDetect is present and not unfrozen. Otherwise,
	/// or when col is null, it returns -1.
	/// </summary>
	private int checkSurface(GameObject col)
	{
		if (col != null) 
		{
			if (col.tag == "Surface" && (col.GetComponent<CollisionDetect>() != null) && !(col.GetComponent<CollisionDetect>().bUnFreeze)) {
				GameObject tempObj = null;
				if (col.transform.parent != null)
					tempObj = col.transform.parent.gameObject;
				for (int i = 0; i < Generate.surfaceManager.surfaces.Count; i++)
				{	
					if (tempObj == Generate.surfaceManager.surfaces [i].surfaceObj) 
					{
						return i;
					}
				}
			}
		}
		return -1;
	}

	[Server]
	private void DropCargo(int surface, GameObject col, float rotation) // make cargo game object drop out of this one, and spawn new base out of cargo object
	{
		// A rocket already marked to blow up drops nothing but is still shrunk below.
		if (!missileScript.bBlowUp) {
			vTopBlockPos = col.transform.position; 

			if (iChosenCargo == 1) {
				// The returned array holds the base at 0, its health bar at 1 and its select view
				// at 2, as read below.
				GameObject[] tempBase = Camera.main.GetComponentInChildren<TeamManager> ().AddBase (surface, TeamID, vTopBlockPos, rotation);
				TeamManager.Teams [TeamID].AddBase (tempBase [0], rotation);

				Generate.AddBase (tempBase [0], 0, Generate.surfaceManager.surfaces [surface].rotation); // Add base to generation script 

				// The last entry in Bases is the one AddBase added just above, so these lines must
				// run after it.
				TeamManager.Teams [TeamID].Bases [TeamManager.Teams [TeamID].Bases.Count - 1].HealthBar = tempBase [1];
				TeamManager.Teams [TeamID].Bases [TeamManager.Teams [TeamID].Bases.Count - 1].SelectView = tempBase [2];
				TeamManager.Teams [TeamID].Bases [TeamManager.Teams [TeamID].Bases.Count - 1].SelectViewOn (false);
				Generate.surfaceManager.surfaces [surface].teamOwner = TeamID;
				Generate.surfaceManager.surfaces [surface].bases.Add (tempBase [0]);
			} else {
				GameObject tempCargo = Instantiate (gCargo [iChosenCargo], vTopBlockPos, Quaternion.identity);
				NetworkServer.Spawn (tempCargo);

				// The team colour is sent as a Vector3 of its r, g and b, so alpha is not carried.
				RpcDropCargo (tempCargo, rotation, new Vector3 (TeamManager.Teams [TeamID].TeamColor.r, TeamManager.Teams [TeamID].TeamColor.g, TeamManager.Teams [TeamID].TeamColor.b));

				if (iChosenCargo == 0 || iChosenCargo == 3) {
					TeamManager.Teams [TeamID].AddTurret (tempCargo, Generate.surfaceManager.surfaces [surface].rotation);
					tempCargo.GetComponent<Turret> ().iTeam = TeamID;
				}
			}

		}
		RpcRocketShrink ();	//shrink and destroy object
	}

	[ClientRpc]
	public void RpcDropCargo(GameObject obj, float rot, Vector3 color)
	{
		// Narrows only the x axis by 0.5, e.g. a scale x of 2 becomes 1.5.
		obj.transform.localScale += new Vector3 (-0.5f, 0.0f, 0.0f); // Make it slighly smaller
		obj.transform.Rotate (0, 0, rot); 							// rotation
		// Translate works in local space after the rotation, so the 3 units follow the object's
		// rotated up axis.
		obj.transform.Translate (0, 3, 0); 							// set height above land

		for (int i = 0; i < obj.transform.childCount; i++) {
			if (obj.transform.GetChild (i).GetComponent<MeshRenderer> () != null) {
				obj.transform.GetChild (i).GetComponent<MeshRenderer> ().material.color = new Color (color.x, color.y, color.z);
			}
		}
	}
}
