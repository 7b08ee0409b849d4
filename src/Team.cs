/*
 * Holds one team's settings and the lists of its bases, rockets and turrets, with the base and
 * turret lists created on first add. Adding a base makes a ready Base and asks the TeamManager
 * under the main camera to refresh. Adding a turret stamps it with the team ID and material.
 * GetSurfaceIDs gathers the surfaces near every base.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class Team
{
    public int TeamID { get; set; }
    public string TeamName { get; set; }
    public Color TeamColor { get; set; }
    public Material TeamMaterial { get; set; }
    public float DefaultMoney { get; set; }
    public int DefaultUpgrade { get; set; }
    public List<Base> Bases { get; set; }
    public List<GameObject> Rockets { get; set; }
    public List<TurretCl> Turrets { get; set; }

    public float fMoney;
    public float fReadyUpTime = 10f;

    public void AddBase(GameObject obj, float Angle)
    {
        if (Bases == null)
            Bases = new List<Base>();

        Bases.Add(new Base());
        Bases[Bases.Count - 1].bReady = true;
        Bases[Bases.Count - 1].BaseObj = obj;
        Bases[Bases.Count - 1].BaseAngle = Angle;
        Camera.main.gameObject.GetComponentInChildren<TeamManager>().UpdateTeamControl();
    }

    public void AddTurret(GameObject obj, float angle)
    {
        if (Turrets == null)
            Turrets = new List<TurretCl>();

        Turrets.Add(new TurretCl());
        Turrets[Turrets.Count - 1].TurretObj = obj;
        Turrets[Turrets.Count - 1].Angle = angle;
        Turrets[Turrets.Count - 1].TurretObj.GetComponent<Turret>().iTeam = TeamID;
        Turrets[Turrets.Count - 1].TurretObj.GetComponentInChildren<Renderer>().material = TeamMaterial;
    }

    public void RemoveTurret(GameObject obj)
    {
        for (int i = 0; i < Turrets.Count; i++)
        {
            if (Turrets[i].TurretObj == obj)
            {
                Turrets.RemoveAt(i);
                // Setting i past the end stops the loop, so only the first turret matching obj is
                // removed.
                i = Turrets.Count + 1;
            }
        }
    }

    public List<int> GetSurfaceIDs()
    {
        List<int> SurfaceIDs = new List<int>();

        if (Bases != null) {
            for (int i = 0; i < Bases.Count; i++)
            {
                List<int> IDs = Bases[i].GetNearbySurface();
                SurfaceIDs.AddRange(IDs);
            }
        }
        // IDs come back in ascending order with duplicates kept, so a surface near two bases
        // appears twice; with no bases the list is empty.
        return SurfaceIDs.OrderBy(i => i).ToList();
    }
}
