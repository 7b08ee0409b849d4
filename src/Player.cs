/*
 * Carries a player's gameplay requests from a client to the server using UNet commands. On the
 * server, each request either acts on the shared static TeamManager.Teams state or is sent on to
 * every client as a ClientRpc. Each public method only forwards to its Cmd counterpart, and the
 * Rpc methods apply the visual, physics or activation change on each client. Replies meant for one
 * player go through NetManager.connections, indexed by the same team id the caller passes in.
 * Commands are only delivered when they are called on a player object that the client has
 * authority over.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Player : NetworkBehaviour {
	public void startMp()
	{
		CmdStartMp();
	}

	[Command]
	void CmdStartMp()
	{
		Camera.main.GetComponentInChildren<TeamManager> ().StartMpServer();
	}

	public void startSp()
	{
		CmdStartSp();
	}

	[Command]
	void CmdStartSp()
	{
		Camera.main.GetComponentInChildren<TeamManager> ().StartSPServer();
	}

	public void displayBaseOptions(bool toggle, int id){
		CmdDisplayBaseOptions (toggle, id);
	}

	[Command]
	void CmdDisplayBaseOptions(bool toggle, int id){
		Camera.main.GetComponentInChildren<SideMenuManager> ().ServerDisplayBaseOptions (toggle, id);
	}

    public void BaseTouch(GameObject baseObj, int id, int rocketType, int attachType, int[] iContactUpgrades, int[] iCarrierUpgrades, int[] iLanderUpgrades)
    {
        CmdBaseTouch(baseObj, id, rocketType, attachType, iContactUpgrades, iCarrierUpgrades, iLanderUpgrades);
    }

    [Command]
    public void CmdBaseTouch(GameObject baseObj, int id, int rocketType, int attachType, int[] iContactUpgrades, int[] iCarrierUpgrades, int[] iLanderUpgrades)
    {
        // Element 0 of the result is read as a team index and element 1 as a base index within
        // that team, and the team index must equal the caller's id for anything to happen.
        int[] baseIndex = Generate.BaseFinder(baseObj);
		if (baseIndex[0] == id) 
		{
			// A base that is not ready starts readying only if it is not already processing, so
			// repeated taps do not restart the timer. The player is told the base is unavailable
			// either way.
			if (!TeamManager.Teams[baseIndex[0]].Bases[baseIndex[1]].bReady)
			{
				if (!TeamManager.Teams[baseIndex[0]].Bases[baseIndex[1]].bProcessing)
					TeamManager.Teams[baseIndex[0]].Bases[baseIndex[1]].ReadyUp(TeamManager.Teams[baseIndex[0]].fReadyUpTime);
				Camera.main.GetComponentInChildren<SideMenuManager>().TargetAddNotification(NetManager.connections[id],"Base not available");
			}
			else
			{
				// A ready base launches, spawn selection is turned off, and then ReadyUp starts
				// the base's cooldown again using the team's fReadyUpTime.
				Camera.main.gameObject.GetComponentInChildren<SideMenuManager>().LaunchRocket(baseObj, baseIndex, id, rocketType, attachType, iContactUpgrades, iCarrierUpgrades, iLanderUpgrades);
				TeamManager.bSpawnSelect = false;
				TeamManager.Teams[baseIndex[0]].Bases[baseIndex[1]].ReadyUp(TeamManager.Teams[baseIndex[0]].fReadyUpTime);
			}
		}
		else
		{
			// The base belongs to a different team, so only the requesting player gets a message.
			Camera.main.GetComponentInChildren<SideMenuManager>().TargetAddNotification(NetManager.connections[id], "Select your own team!");
		}
	}

	public void Deploy(GameObject rocket)
	{
		CmdDeploy (rocket);
	}

	[Command]
	public void CmdDeploy(GameObject rocket)
	{
		if (rocket != null)
		{
			// BomberTrigger is checked first, so a rocket that has both components only gets
			// Release. A rocket with neither component does nothing.
			BomberTrigger BTcheck = rocket.GetComponent<BomberTrigger>();
			if(BTcheck != null)
			{
				// The coroutine is started on this Player component, so its lifetime is tied to
				// this player object and not to the rocket.
				StartCoroutine(BTcheck.Release());
			}
			else
			{
				BaseCreator BCcheck = rocket.GetComponent<BaseCreator>();
				if(BCcheck != null)
				{
					BCcheck.Deploy();
				}
			}
		}
	}

    public void StartExhaust(GameObject rocket)
    {
        CmdStartExhaust (rocket);
    }

    [Command]
    public void CmdStartExhaust(GameObject rocket)
    {
        // The server does no checks here and passes the call straight on to all clients.
        RpcStartExhaust (rocket);
    }

    [ClientRpc]
    public void RpcStartExhaust(GameObject rocket)
	{
		rocket.GetComponent<ForceController>().OnExhaust(true, true);
    }

    public void CollisionToggle(bool force, bool col, GameObject obj)
    {
        CmdCollisionToggle(force, col, obj);
    }

    [Command]
    public void CmdCollisionToggle(bool force, bool col, GameObject obj)
    {
        RpcCollisionToggle(force, col, obj);
    }

    [ClientRpc]
    public void RpcCollisionToggle(bool force, bool col, GameObject obj)
	{
		obj.GetComponent<Forces> ().enabled = force;
		obj.GetComponent<BoxCollider>().enabled = col;
	}

    public void ToggleBlock(bool toggle, GameObject obj)
    {
        CmdToggleBlock(toggle, obj);
    }

    [Command]
    public void CmdToggleBlock(bool toggle, GameObject obj)
    {
        RpcToggleBlock(toggle, obj);
    }

    [ClientRpc]
    public void RpcToggleBlock(bool toggle, GameObject obj)
	{
		obj.SetActive (toggle);
    }

    public void DisplaceBlock(Vector3 pos, GameObject obj)
    {
        CmdDisplaceBlock(pos, obj);
    }

    [Command]
    public void CmdDisplaceBlock(Vector3 pos, GameObject obj)
    {
        RpcDisplaceBlock(pos, obj);
    }

    [ClientRpc]
    public void RpcDisplaceBlock(Vector3 pos, GameObject obj)
	{
		// The position is set before the object is activated, so it appears at its new place.
		obj.transform.position = pos;
		obj.SetActive (true);
    }

    public void GetAvailableLocations(int id)
    {
        CmdGetAvailableLocations(id);
    }

    [Command]
    public void CmdGetAvailableLocations(int id)
    {
        // A team with a null or empty base list sends nothing, so the client never gets a call
        // with the end flag set.
        if (TeamManager.Teams[id].Bases != null && !(TeamManager.Teams[id].Bases.Count == 0))
        {
            for (int i = 0; i < TeamManager.Teams[id].Bases.Count; i++)
            {
				// The end flag is true only for the last base. For example, with three bases the
				// flags go false, false, true.
				TargetAddLocation(NetManager.connections[id], TeamManager.Teams[id].Bases[i].BaseObj.transform.position, (i == TeamManager.Teams[id].Bases.Count-1));
			}
		}
	}

	[TargetRpc]
	public void TargetAddLocation(NetworkConnection conn, Vector3 pos, bool end){
        Camera.main.GetComponentInChildren<SideMenuManager>().AddBaseLoc(pos, end);
    }

    public void BlowUp(GameObject obj)
    {
        CmdBlowUp(obj);
    }

    [Command]
    public void CmdBlowUp(GameObject obj)
    {
        RpcBlowUp(obj);
    }

    [ClientRpc]
    public void RpcBlowUp(GameObject obj)
	{
		// A null object is skipped. The same guard appears in the thrust and exhaust relays.
		if (obj != null)
		{
			obj.GetComponent<MissileDetection>().OnBlowUp(true);
		}
    }

    public void ToggleThrustParticles(GameObject obj, bool toggle)
    {
        CmdToggleThrustParticles(obj, toggle);
    }

    [Command]
    public void CmdToggleThrustParticles(GameObject obj, bool toggle)
    {
        RpcToggleThrustParticles(obj,toggle);
    }

    [ClientRpc]
    public void RpcToggleThrustParticles(GameObject obj, bool toggle)
	{
		if (obj != null)
		{
			obj.GetComponent<ForceController>().ThrustParticlesOn(toggle, false);
		}
		
	}

	public void ToggleExhaust(GameObject obj, bool toggle)
	{
		CmdToggleExhaust (obj, toggle);
	}

	[Command]
	public void CmdToggleExhaust(GameObject obj, bool toggle)
	{
		RpcToggleExhaust (obj, toggle);
	}

	[ClientRpc]
	public void RpcToggleExhaust(GameObject obj, bool toggle)
	{
		if (obj != null)
		{
			// The second argument is false here, while RpcStartExhaust passes true.
			obj.GetComponent<ForceController>().OnExhaust(toggle, false);
		}

	}

	public void StartBomberTrigger(GameObject obj)
	{
		CmdStartBomberTrigger (obj);
	}

	[Command]
	public void CmdStartBomberTrigger(GameObject obj)
	{
		RpcStartBomberTrigger (obj);
	}

	[ClientRpc]
	public void RpcStartBomberTrigger(GameObject obj)
	{
		obj.GetComponent<BomberTrigger> ().StartStabilize ();
	}

    public void ReadyToDie(GameObject obj, bool toggle)
    {
        CmdReadyToDie(obj, toggle);
    }

    [Command]
    public void CmdReadyToDie(GameObject obj, bool toggle)
    {
        RpcReadyToDie(obj, toggle);
    }

    [ClientRpc]
    public void RpcReadyToDie(GameObject obj, bool toggle)
	{
        obj.GetComponent<MissileDetection>().bReadyToDie = toggle;
    }
}
