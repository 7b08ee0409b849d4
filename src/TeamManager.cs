/*
 * Sets up two teams, their bases and a world-ownership bar for a networked Unity match. A
 * server-only start method, guarded to run once, builds each team through AddTeam, which appends
 * to the static Teams list and to WorldOwnershipRatio together, so index i in both means the same
 * team. The multiplayer path then sends each connection its team index, name and colour. AddBase
 * spawns a base with its health bar, selector and eight blocks on the server, and RpcInitBase
 * assembles them on every client. UpdateTeamControl recomputes ownership shares, calls End for
 * teams left without bases and pushes bar lengths to clients.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TeamManager : NetworkBehaviour {
	public GameObject gHealthBar, gSelectView, gBase, gBaseBlock;
	/// <summary>
	/// Index into Teams of this client's team; reset to 0 in Awake, set by TargetAssignTeam and
	/// read by GetSpawnPos.
	/// </summary>
	public static int TurnID;
	public static bool bSpawnSelect;
	public static string sName;
	public static Color colour;
	/// <summary>
	/// Shared by every instance and replaced with an empty list in each Awake; a team's index here
	/// equals its TeamID.
	/// </summary>
	public static List<Team> Teams;
	private float fReturnAngle;
	/// <summary>
	/// Stops a second call to either server start method from adding two more teams.
	/// </summary>
	private bool started;
	/// <summary>
	/// Replicated from server to clients, so clients see readiness only after the server sets it.
	/// </summary>
	[SyncVar]
	public bool gameReady;
	public GameObject gTeamOwnershipBar;
	public RectTransform rAlphaBar;
	public RectTransform rBetaBar;
	/// <summary>
	/// Cached in Awake and used to turn ownership shares into bar offsets.
	/// </summary>
	private float barWidth;
	/// <summary>
	/// StartMpServer sends names[i] to connection i.
	/// </summary>
	public string[] names = new string[] {"Alpha", "Bravo"};

	/// <summary>
	/// On the server, reading this first re-checks the connection count, so the getter itself can
	/// switch readiness on; clients just read the synced field.
	/// </summary>
	public bool GameReady {
		get {
			if (NetManager.isServer) {
				CheckIfGameReady ();
			}
			return gameReady;
		}
		set {
			gameReady = value;
		}
	}

	public void Awake() {
		TurnID = 0;
		fReturnAngle = 0f;
		Teams = new List<Team> ();
		// Camera.main must exist when Awake runs.
		gameObject.transform.parent = Camera.main.gameObject.transform;

		gTeamOwnershipBar = GameObject.FindGameObjectWithTag ("OwnershipBar");
		rAlphaBar = GameObject.FindGameObjectWithTag ("OwnershipBarAlpha").GetComponent<RectTransform> ();
		rBetaBar = GameObject.FindGameObjectWithTag ("OwnershipBarBeta").GetComponent<RectTransform> ();
		// rAlphaBar has to be found first, since the width comes from its parent rect.
		barWidth = rAlphaBar.transform.parent.gameObject.GetComponent<RectTransform> ().rect.width;
	}

	public void StartGame() {
		foreach (GameObject person in GameObject.FindGameObjectsWithTag("Player")) {
			if (person.GetComponent<Player> ().isLocalPlayer) {
				person.GetComponent<Player> ().startSp ();
				return;
			}
		}
	}

	/// <summary>
	/// WorldOwnershipRatio is created before AddTeam because AddTeam appends to it. Alpha starts at
	/// y 80 unrotated and Beta at y -80 turned 180 degrees, with Beta driven by AITeam.
	/// </summary>
	[Server]
	public void StartSPServer() {
		if(!started){
			started = true;
			WorldOwnershipRatio = new List<float> ();
			AddTeam ("Alpha", new Color (1f, 0.435f, 0.435f), 0, false, new Vector3(0f, 80f, -3f), 0f);
			AddTeam ("Beta", new Color (0.435f, 0.811f, 1f), 2, true, new Vector3(0f, -80f, -3f), 180f);
			SideMenuManager smm = Camera.main.GetComponentInChildren<SideMenuManager> ();
			SideMenuManager.ChangeMoney (1000000f);
			smm.StartDelayedMoon ();
			smm.AddHelpNotification (3,"Your aim is to destroy all enemy bases and conquer the world!");
			smm.AddHelpNotification (10,"Here you can choose from 3 classes of rockets!", 1);
			smm.AddHelpNotification (11,"This is the land displacement tool where you can move surface blocks within a close proximity of your base!", 2);
		}
	}

	/// <summary>
	/// Only ever sets the flag true; dropping below two connections does not clear it.
	/// </summary>
	public void CheckIfGameReady() {
		if (NetManager.connections.Count >= 2) {
			gameReady = true;
		}
	}

	[ClientRpc]
	public void RpcMessage(string message) {
		Debug.Log (message);
	}

	/// <summary>
	/// Colour travels as a Vector3 of r, g, b, and the rebuilt Color gets alpha 1.
	/// </summary>
	[TargetRpc]
	public void TargetAssignTeam(NetworkConnection target, int id, string name, Vector3 colour) {
		TurnID = id;
		TeamManager.sName = name;
		TeamManager.colour = new Color (colour.x, colour.y, colour.z);
	}

	public void StartMultiplayer() {
		foreach (GameObject person in GameObject.FindGameObjectsWithTag("Player")) {
			if (person.GetComponent<Player> ().isLocalPlayer) {
				person.GetComponent<Player> ().startMp ();
				return;
			}
		}
	}

	[ClientRpc]
	public void RpcInitialMoney(float money) {
		SideMenuManager.ChangeMoney (money);
		Camera.main.GetComponentInChildren<SideMenuManager> ().StartRegularIncome ();
	}

	/// <summary>
	/// Same layout as single player but with no AI team. Connection i is told it owns team i, so
	/// the loop needs a Teams entry and a names entry for every connection.
	/// </summary>
	[Server]
	public void StartMpServer() {
		if (!started) {
			started = true;
			WorldOwnershipRatio = new List<float> ();
			AddTeam ("Alpha", new Color (1f, 0.435f, 0.435f), 0, false, new Vector3(0f, 80f, -3f), 0f);
			AddTeam ("Beta", new Color (0.435f, 0.811f, 1f), 2, false, new Vector3(0f, -80f, -3f), 180f);
			for (int i = 0; i < NetManager.connections.Count; i++) {
				TargetAssignTeam (NetManager.connections [i], i, names [i], new Vector3 (Teams [i].TeamColor.r, Teams [i].TeamColor.g, Teams [i].TeamColor.b));
			}
			Camera.main.GetComponentInChildren<SideMenuManager> ().StartDelayedMoon ();
			RpcInitialMoney (1000f);
		}
	}

	/// <summary>
	/// Contested surfaces count for nobody: for each pair of teams with bases within 10 units,
	/// every surface ID in both lists is removed from both. Example: team 0 owns {1,2,3}, team 1
	/// owns {2,3,4}, bases 8 units apart; 2 and 3 are dropped, leaving {1} and {4}.
	/// </summary>
	public void UpdateTeamControl() {
		List<List<int>> teamSurfaces = new List<List<int>>();
		for (int i = 0; i < Teams.Count; i++) {
			teamSurfaces.Add (Teams [i].GetSurfaceIDs ());
		}

		for (int i = 0; i < teamSurfaces.Count; i++) {
			if (Teams [i].Bases != null) {
				for (int j = 0; j < Teams [i].Bases.Count; j++) {
					for (int k = i + 1; k < teamSurfaces.Count; k++) {
						if(Teams[k].Bases != null)
						for (int l = 0; l < Teams [k].Bases.Count; l++) {
							if (Vector3.Distance (Teams [i].Bases [j].BaseObj.transform.position, Teams [k].Bases [l].BaseObj.transform.position) <= 10f) {
								for (int h = 0; h < teamSurfaces [i].Count; h++) {
									// BinarySearch gives correct results only if team k's IDs are
									// in ascending order.
									int index = teamSurfaces [k].BinarySearch (teamSurfaces [i] [h]);
									if (index >= 0) {
										try {
											teamSurfaces [k].RemoveAt (index);
											// Removing at h shifts later items down, so h steps
											// back to check the item that moved into it.
											teamSurfaces [i].RemoveAt (h);
											h--;
										} catch {
											Debug.Log (index);
										}
									}
								}
								Debug.Log (teamSurfaces[i] + " " + Teams[i].TeamName);
							}
						}
					}
				}
			}
		}

		for (int i = 0; i < teamSurfaces.Count; i++) {
			// TotalBlocks returns a float, so this divides as floats: 30 owned of 120 blocks gives
			// 0.25.
			WorldOwnershipRatio[i] = teamSurfaces [i].Count / TotalBlocks ();
		}

		for (int i = 0; i < Teams.Count; i++) {
			// A null base list is skipped; only an existing but empty list calls End with that
			// team's index.
			if (Teams [i].Bases != null && Teams [i].Bases.Count == 0) {
				Camera.main.GetComponentInChildren<SideMenuManager> ().End (i);
			}
		}

		// UpdateControlUI reads entries 0 and 1, so it needs at least two teams.
		if (WorldOwnershipRatio.Count > 1) {
			UpdateControlUI ();
		}
	}

	[Server]
	private void UpdateControlUI() {
		// Alpha's share of the two ratios sets the split. Example: barWidth 200, ratios 0.3 and
		// 0.1 give share 0.75, rLength 200 - 150 = 50, lLength 150. Both ratios 0 make the share
		// NaN.
		float rLength = barWidth - ((WorldOwnershipRatio [0] / (WorldOwnershipRatio [0] + WorldOwnershipRatio [1])) * barWidth);
		float lLength = barWidth - rLength;
		RpcUpdateControlUI (rLength, lLength);
	}

	/// <summary>
	/// With the example lengths, Alpha's right edge sits 50 units in from its anchor and Beta's
	/// left edge 150 units in from its anchor.
	/// </summary>
	[ClientRpc]
	public void RpcUpdateControlUI(float rLength, float lLength) {
		rAlphaBar.offsetMax = new Vector2(-rLength, rAlphaBar.offsetMax.y);
		rBetaBar.offsetMin = new Vector2 (lLength, rBetaBar.offsetMin.y);
	}

	/// <summary>
	/// basePos holds a team index then a base index; sums fCurrentHealth over every CollisionDetect
	/// on that base object and its children.
	/// </summary>
	private float GetBaseHealth(int[] basePos) {
		float totalHealth = 0;
		foreach (CollisionDetect block in Teams[basePos[0]].Bases[basePos[1]].BaseObj.GetComponentsInChildren<CollisionDetect>()) {
			totalHealth += block.fCurrentHealth;
		}
		return totalHealth;
	}

	public float TotalBlocks() {
		float totalBlocks = 0f;
		for (int i = 0; i < Generate.ParentSurfaces.Count; i++) {
			totalBlocks += Generate.ParentSurfaces[i].gameObject.GetComponent<SurfaceGenerate> ().SurfaceBlocks.Count;
		}
		return totalBlocks;
	}

	/// <summary>
	/// The new team's TeamID is its list index, and it gets its own unlit material in its colour.
	/// With AI set, an AITeam component added to the main camera is given that index.
	/// </summary>
	public void AddTeam(string Name, Color Color, int surface, bool AI, Vector3 pos, float rotation) {
		WorldOwnershipRatio.Add (0f);
		Teams.Add (new Team());
		Teams [Teams.Count - 1].TeamID = Teams.Count - 1;
		Teams [Teams.Count - 1].TeamName = Name;
		Teams [Teams.Count - 1].TeamColor = Color;
		Teams [Teams.Count - 1].TeamMaterial = new Material (Shader.Find ("Unlit/Color"));
		Teams [Teams.Count - 1].TeamMaterial.color = Color;
		Teams [Teams.Count - 1].Rockets = new List<GameObject> ();
		Camera.main.GetComponentInChildren<SideMenuManager> ().SpawnBaseLander (Teams.Count - 1, pos, rotation);
		if (AI) {
			Camera.main.gameObject.AddComponent<AITeam> ().iTeam = Teams.Count - 1;
		}
	}

	/// <summary>
	/// Runs on every client. Blocks are parented before their local positions are set, so the
	/// layout is relative to the base; blocks needs at least eight entries, as AddBase sends.
	/// </summary>
	[ClientRpc]
	public void RpcInitBase(GameObject NewBase, GameObject HealthBar, GameObject SelectView, float rotation, Color color, GameObject[] blocks) {
		for (int i = 0; i < blocks.Length; i++) {
			blocks [i].transform.parent = NewBase.transform;
		}
		blocks [0].transform.localPosition = new Vector3 (0.5f, -1.5f, -1f);
		blocks [1].transform.localPosition = new Vector3 (-0.5f, -1.5f, 0f);
		blocks [2].transform.localPosition = new Vector3 (-1.5f, -1.5f, -1f);
		blocks [3].transform.localPosition = new Vector3 (-1.5f, -1.5f, -0.5f);
		blocks [4].transform.localPosition = new Vector3 (1.5f, -1.5f, -1f);
		blocks [5].transform.localPosition = new Vector3 (1.5f, -1.5f, 0.5f);
		blocks [6].transform.localPosition = new Vector3 (-2.5f, -1.5f, 0.2f);
		blocks [7].transform.localPosition = new Vector3 (2.5f, -1.5f, 0f);

		blocks [0].transform.rotation = Quaternion.Euler (270, 90, 0);
		blocks [1].transform.rotation = Quaternion.Euler (270, 270, 0);
		blocks [2].transform.rotation = Quaternion.Euler (270, 270, 0);
		blocks [3].transform.rotation = Quaternion.Euler (90, 270, 0);
		blocks [4].transform.rotation = Quaternion.Euler (270, 270, 0);
		blocks [5].transform.rotation = Quaternion.Euler (90, 270, 0);
		blocks [6].transform.rotation = Quaternion.Euler (270, 90, 0);
		blocks [7].transform.rotation = Quaternion.Euler (270, 270, 0);

		HealthBar.transform.parent = GameObject.FindGameObjectWithTag ("WorldCanvas").transform;
		NewBase.GetComponent<BaseSync> ().changeColour(new Vector3(color.r, color.g, color.b));
		SelectView.GetComponent<SpriteRenderer> ().material.color = new Color (0f, 1f, 0f);
		// Done after the blocks are parented, so they narrow with the base; SelectView is parented
		// only afterwards.
		NewBase.transform.localScale += new Vector3 (-0.5f, 0, 0);
		SelectView.transform.parent = NewBase.transform;
		NewBase.transform.Rotate (0f, 0f, rotation);
		HealthBar.transform.Rotate (0f, 0f, rotation);
		// Translate uses the object's own rotated axes, so a base turned 180 degrees moves 3 units
		// down in world space and its bar 6.
		NewBase.transform.Translate (0f, 3f, 0f);
		HealthBar.transform.Translate (0f, 6f, 0f);
	}

	/// <summary>
	/// Returns the base, health bar and selector, or null when there are more teams than surfaces.
	/// </summary>
	public GameObject[] AddBase(int surfaceID, int teamID, Vector3 pos, float rotation = -1f) {
		if (Teams.Count <= Generate.surfaceManager.surfaces.Count) {
			Vector3 position;
			if (pos == Vector3.zero) {
				// A zero pos means the middle top block: with 7 top blocks, 7 / 2 is integer 3
				// before CeilToInt, so index 3.
				position = Generate.surfaceManager.surfaces [surfaceID].surfaceGen.TopBlocks [Mathf.CeilToInt (Generate.surfaceManager.surfaces [surfaceID].surfaceGen.TopBlocks.Count / 2)].transform.position; 
			} else {
				position = pos;
			}
			Generate.surfaceManager.surfaces [surfaceID].occupied = true;
			var NewBase = Instantiate(gBase, position, Quaternion.identity);
			var HealthBar = Instantiate(gHealthBar, position, Quaternion.identity);
			var SelectView = Instantiate(gSelectView, position, Quaternion.identity);
			GameObject[] blocks = new GameObject[8];
			for (int i = 0; i < blocks.Length; i++) {
				blocks [i] = Instantiate (gBaseBlock, Vector3.zero, Quaternion.identity);
				// Every object is spawned before RpcInitBase references it, so clients can resolve
				// each one.
				NetworkServer.Spawn (blocks[i]);
			}
			NetworkServer.Spawn (NewBase);
			NetworkServer.Spawn (HealthBar);
			NetworkServer.Spawn (SelectView);
			// -1 stands for the surface's own rotation, so an exact -1 rotation cannot be
			// requested.
			if (rotation == -1f) {
				rotation = Generate.surfaceManager.surfaces [surfaceID].rotation;
			}
			RpcInitBase (NewBase, HealthBar, SelectView, rotation, Teams [teamID].TeamMaterial.color, blocks);
			fReturnAngle = rotation;
			return new GameObject[] { NewBase, HealthBar, SelectView };
		} else {
			return null;
		}
	}

	public List<float> WorldOwnershipRatio {
		get;
		set;
	}

	/// <summary>
	/// Walks the current team's bases in order: the first ready one is consumed, restarts ReadyUp
	/// and gives the spawn point. Earlier bases neither ready nor processing start ReadyUp too;
	/// later ones are not visited. With no ready base it returns (0, 40, -3).
	/// </summary>
	public static Vector3 GetSpawnPos() {
		for (int i = 0; i < Teams [TurnID].Bases.Count; i++) {
			if (Teams [TurnID].Bases [i].bReady) {
				Teams [TurnID].Bases [i].bReady = false;
				Teams [TurnID].Bases [i].ReadyUp (Teams [TurnID].fReadyUpTime);
				return Teams [TurnID].Bases[i].BaseObj.transform.position;
			} else if (!Teams[TurnID].Bases[i].bProcessing) {
				Teams [TurnID].Bases [i].ReadyUp (Teams [TurnID].fReadyUpTime);
			}
		}

		return new Vector3 (0f, 40f, -3f);
	}

	public static void RequestSpawnSelect() {
		bSpawnSelect = true;
	}

	/// <summary>
	/// Uses the first base's angle, or 0 when the team has no bases.
	/// </summary>
	public static float GetSpawnAngle(int Team) {
		if (Teams [Team].Bases.Count > 0) {
			return Teams [Team].Bases [0].BaseAngle;
		} else {
			return 0f;
		}
	}

	/// <summary>
	/// Forwards to the ClientRpc, which reaches clients only when called on the server.
	/// </summary>
	public void UpdateBaseBar(GameObject bar, Vector3 scale, Vector3 colour) {
		RpcUpdateBaseBar (bar, scale, colour);
	}

	[ClientRpc]
	public void RpcUpdateBaseBar(GameObject bar, Vector3 scale, Vector3 colour) {
		if (bar != null) {
			bar.transform.localScale = new Vector3 (scale.x, scale.y, scale.z);
			bar.GetComponent<Image> ().color = new Color (colour.x, colour.y, colour.z);
		}
	}
}
