/*
 * Runs a computer-controlled team that, every 20 seconds, claims the first ready base of its team
 * and measures angular distances from it to enemy bases, enemy turrets and unoccupied surfaces,
 * then spends on at most one launch. A lander to a free surface is preferred whenever it is
 * affordable; otherwise a carrier or contact rocket is sent at the nearer enemy base or turret.
 * RocketCreate spawns the rocket, gives it a network-driven Body and starts its flight coroutine,
 * and Controller later calls InPosition to hand the rocket its end action. Money lives in the
 * team's TeamManager entry, not in this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AITeam : MonoBehaviour
{
    /// <summary>
    /// Reads and writes the TeamManager entry for iTeam, so every component of that team sees the
    /// same balance; iTeam must be set before first use.
    /// </summary>
    public float fMoney { get
        {
            return TeamManager.Teams[iTeam].fMoney;
        } set
        {
            TeamManager.Teams[iTeam].fMoney = value;
        }
    }
    public int iTeam;
    /// <summary>
    /// Rocket prefabs indexed by RocketCreate's Rocket argument: 0 contact, 1 carrier, 2 lander,
    /// filled in Start.
    /// </summary>
    public GameObject[] gRocket;

    /// <summary>
    /// Results of ClosestBase, ClosestTurret and ClosestSurface for the current round; -1 in slot 0
    /// means nothing was found.
    /// </summary>
    int[] iEnemyBaseLoc;
    int[] iEnemyTurretLoc;
    int[] iSurfaceLoc;

    /// <summary>
    /// Running minimum shared by the three Closest methods; each resets it to infinity before its
    /// scan.
    /// </summary>
    float fShortestDistance;

    public GameObject target;

    string net = "0.007461733,-0.05029082,0.0001573664,0.9190307,0.009931196,0.4294178,-1,-0.7000396,;0.06562417,0.02079682,-0.2899851,0.2219412,-0.09208437,-0.002907073,0.2278438,-0.9610591,;0.1126592,0.02233309,-0.3346571,0.002749108,0.143558,0.009857098,0.4065702,-0.5490284,;-0.001070603,0.2055684,-0.01456615,0.0006127456,-0.0001000335,-0.2530795,-0.001089877,-0.5427237,;0.006730516,-0.001026231,-0.1649199,-0.005479214,0.09705503,0.01107956,-0.003006713,-0.2568291,;:0.8330534,0,0,0,0,0,;0,0.6114674,0,0,0,0,;0,0,0.985647,0,0,0,;0,0,0,1,0,0,;0,0,0,0,1,0,;:0.6927981,-0.02855609,4.981269E-05,-0.5318915,-4.958426E-09,-0.002374291,;-0.0003777672,-5.703696E-05,4.583947E-08,-2.490765E-05,0.03503589,0.01816356,;:";

    // Use this for initialization
    void Start()
    {
        // The three prefabs come from the SideMenuManager under the main camera, in the order
        // RocketCreate expects.
        gRocket = new GameObject[] { Camera.main.gameObject.GetComponentInChildren<SideMenuManager>().AIContactRocket, Camera.main.gameObject.GetComponentInChildren<SideMenuManager>().AICarrierRocket, Camera.main.gameObject.GetComponentInChildren<SideMenuManager>().AILanderRocket};
        // Adds 1500 once, on top of whatever the team already holds.
        fMoney += 1500;
        StartCoroutine(AIProcess());
    }

    IEnumerator AIProcess()
    {
        while (true)
        {
            // Claiming a base also calls its ReadyUp, so at most one base launches per round.
            int TempBaseID = BaseAvailability();
            if (TempBaseID != -1)
            {
                iEnemyBaseLoc = ClosestBase(TeamManager.Teams[iTeam].Bases[TempBaseID].BaseAngle);
                iEnemyTurretLoc = ClosestTurret(TeamManager.Teams[iTeam].Bases[TempBaseID].BaseAngle);
                iSurfaceLoc = ClosestSurface(TeamManager.Teams[iTeam].Bases[TempBaseID].BaseAngle);
                // The lander branch runs only when a free surface exists and the lander price plus
                // its upgrade at index 1 are affordable; otherwise the attack branch runs, which
                // does nothing if no enemy base is found.
                if (!(iSurfaceLoc[0] != -1 && fMoney >= SideMenuManager.RocketPrice[2] + SideMenuManager.RocketUpgradePrice[2][1]))
                {
                    // Turrets are only considered when some enemy base exists.
                    if (iEnemyBaseLoc[0] != -1)
                    {
                        GameObject target;
                        if (iEnemyTurretLoc[0] != -1)
                        {
                            // Distances are rounded ints and a tie goes to the turret: base 12.4
                            // and turret 11.6 both become 12, so the turret is targeted.
                            if (iEnemyBaseLoc[2] < iEnemyTurretLoc[2])
                            {
                                target = TeamManager.Teams[iEnemyBaseLoc[0]].Bases[iEnemyBaseLoc[1]].BaseObj;
                            }
                            else
                            {
                                target = TeamManager.Teams[iEnemyTurretLoc[0]].Turrets[iEnemyTurretLoc[1]].TurretObj;
                            }
                        }
                        else
                        {
                            target = TeamManager.Teams[iEnemyBaseLoc[0]].Bases[iEnemyBaseLoc[1]].BaseObj;
                        }
                        this.target = target;
                        // Nothing is bought if even a contact rocket is unaffordable; the money
                        // carries over to the next round.
                        if (fMoney >= SideMenuManager.RocketPrice[0])
                        {
                            // A carrier is chosen only when its price plus its upgrade at index 0
                            // fits, so after paying for it at least upgrade 0 is affordable.
                            if (fMoney >= SideMenuManager.RocketPrice[1] + SideMenuManager.RocketUpgradePrice[1][0])
                            {
                                fMoney -= SideMenuManager.RocketPrice[1];
                                // Buys the highest-index upgrade that still fits, scanning down
                                // from the second-to-last, so the last entry is never chosen.
                                // Example: money 1000, carrier 300, upgrades {100, 200, 400}: 700
                                // left, index 1 (200) fits, leaving 500 and launching a carrier
                                // with load 1.
                                for (int i = SideMenuManager.RocketUpgradePrice[1].Count - 2; i >= 0; i--)
                                {
                                    if (fMoney - SideMenuManager.RocketUpgradePrice[1][i] >= 0)
                                    {
                                        fMoney -= SideMenuManager.RocketUpgradePrice[1][i];
                                        RocketCreate(1, TempBaseID, target, i);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                fMoney -= SideMenuManager.RocketPrice[0];
                                RocketCreate(0, TempBaseID, target);
                            }
                        }
                    }
                } 
                else
                {
                    // Price and the cargo 1 upgrade are deducted together, matching the check
                    // above.
                    fMoney -= SideMenuManager.RocketPrice[2] + SideMenuManager.RocketUpgradePrice[2][1];
                    // The lander is aimed at the last top block that still exists, or at null when
                    // every entry is null.
                    target = null;
                    for (int i = 0; i < Generate.surfaceManager.surfaces[iSurfaceLoc[0]].surfaceGen.TopBlocks.Count; i++)
                    {
                        if(Generate.surfaceManager.surfaces[iSurfaceLoc[0]].surfaceGen.TopBlocks[i] != null)
                        {
                            target = Generate.surfaceManager.surfaces[iSurfaceLoc[0]].surfaceGen.TopBlocks[i];
                        }
                    }
                    // Cargo index 1 is the upgrade that was paid for.
                    RocketCreate(2, TempBaseID, target, 1);
                }
            }
            // One launch attempt per 20 seconds of game time.
            yield return new WaitForSeconds(20);
        }
     }

    /// <summary>
    /// Returns {team, turret index, rounded distance} for the nearest turret of any other team, or
    /// -1 in the first two slots when there is none, with slot 2 left at 0. Teams with a null
    /// turret list are skipped.
    /// </summary>
    int[] ClosestTurret(float fAngle)
    {
        fShortestDistance = float.PositiveInfinity;
        int[] iLocation = new int[3];
        iLocation[0] = -1;
        iLocation[1] = -1;
        for (int i = 0; i < TeamManager.Teams.Count; i++)
        {
            if (i != iTeam)
            {
                if (TeamManager.Teams[i].Turrets != null)
                {
                    for (int z = 0; z < TeamManager.Teams[i].Turrets.Count; z++)
                    {
                        // The distance wraps at 360: 350 and 10 give 20.
                        if(AngleDistance(fAngle, -TeamManager.Teams[i].Turrets[z].Angle) < fShortestDistance)
                        {
                            fShortestDistance = AngleDistance(fAngle, -TeamManager.Teams[i].Turrets[z].Angle);
                            iLocation[0] = i;
                            iLocation[1] = z;
                            iLocation[2] = Mathf.RoundToInt(fShortestDistance);
                        }
                    }
                }
            }
        }
        return iLocation;
    }

    /// <summary>
    /// Same scan as ClosestTurret over other teams' bases, but here each team's Bases list must be
    /// non-null.
    /// </summary>
    int[] ClosestBase(float fAngle)
    {
        fShortestDistance = float.PositiveInfinity;
        int[] iLocation = new int[3];
        iLocation[0] = -1;
        iLocation[1] = -1;
        for (int i = 0; i < TeamManager.Teams.Count; i++)
        {
            if (i != iTeam)
            {
                for (int z = 0; z < TeamManager.Teams[i].Bases.Count; z++)
                {
                    // Angles are negated because AngleDistance adds its second argument.
                    if (AngleDistance(fAngle, -TeamManager.Teams[i].Bases[z].BaseAngle) < fShortestDistance)
                    {
                        fShortestDistance = AngleDistance(fAngle, -TeamManager.Teams[i].Bases[z].BaseAngle);
                        iLocation[0] = i;
                        iLocation[1] = z;
                        iLocation[2] = Mathf.RoundToInt(fShortestDistance);
                    }
                }
            }
        }
        return iLocation;
    }

    /// <summary>
    /// Returns {surface index, rounded distance} for the nearest surface not marked occupied, or
    /// {-1, -1} when every surface is occupied or the list is empty.
    /// </summary>
    int[] ClosestSurface(float fAngle)
    {
        fShortestDistance = float.PositiveInfinity;
        int[] iLocation = new int[] { -1, -1 };
        for (int i = 0; i < Generate.surfaceManager.surfaces.Count; i++)
        {
            if(!Generate.surfaceManager.surfaces[i].occupied)
            {
                if(AngleDistance(fAngle, -Generate.surfaceManager.surfaces[i].rotation) < fShortestDistance)
                {
                    fShortestDistance = AngleDistance(fAngle, -Generate.surfaceManager.surfaces[i].rotation);
                    iLocation[0] = i;
                    iLocation[1] = Mathf.RoundToInt(fShortestDistance);
                }
            }
        }
        return iLocation;
    }

    /// <summary>
    /// Spawns gRocket[Rocket] at base BaseID, ties it to the team and a steering Body, and starts
    /// the flight coroutine for its type. Attach selects the carrier load or lander cargo; the
    /// default -1 is only used for contact rockets.
    /// </summary>
    public void RocketCreate(int Rocket, int BaseID, GameObject target, int Attach = -1)
    {
        GameObject Missile = Instantiate(gRocket[Rocket], TeamManager.Teams[iTeam].Bases[BaseID].BaseObj.transform.position, Quaternion.identity);
        // Unity reduces the Euler x modulo 360, so a base angle of 90 gives 540, the same as 180.
        Missile.transform.eulerAngles = new Vector3(630 - TeamManager.Teams[iTeam].Bases[BaseID].BaseAngle, 90, 0);
        // Each rocket gets a new Body built from the same net text with fixed sizes and activation
        // choices, then aimed at target.
        Body b = new Body(GA.readLine(net, 7, 2, new int[] { 5, 5 }, new Linear(), new ActivationFunction[] { new HyperTan(), new Linear() }, new HyperTan()), Missile);
        b.Net.activateBias();
        b.setTarget(target);

        Missile.GetComponent<MissileDetection>().ParentTeam = TeamManager.Teams[iTeam];
        Missile.GetComponent<Forces>().bLeftTheNest = true;
        Missile.GetComponentInChildren<SpriteRenderer>().material = TeamManager.Teams[iTeam].TeamMaterial;
        TeamManager.Teams[iTeam].Rockets.Add(Missile);
        switch (Rocket)
        {
            case 0:
                Missile.GetComponent<RControl>().fThrust = 20000;
                Missile.GetComponent<RControl>().fTorque = 1000;
                // Shifts the spawn 10 units along the rocket's local z axis before flight starts;
                // the lander uses 15.
                Missile.gameObject.transform.Translate(0, 0, 10);
                StartCoroutine(b.simulate(Missile));
                break;
            case 1:
                Missile.GetComponent<RControl>().fThrust = 20000;
                Missile.GetComponent<RControl>().fTorque = 1000;
                // Attach indexes CarrierLoad directly, so for carriers it must be a valid load
                // index.
                Missile.GetComponent<BomberTrigger>().gBomb = Camera.main.GetComponentInChildren<SideMenuManager>().CarrierLoad[Attach];
                Missile.gameObject.transform.Translate(0, 0, 10);
                // Load 2 passes 1f to simulateCarrier, every other load 1.7f.
                if (Attach != 2)
                {
                    StartCoroutine(b.simulateCarrier(Missile, 1.7f));
                } 
                else
                {
                    StartCoroutine(b.simulateCarrier(Missile, 1f));
                }
                break;
            case 2:
                Missile.GetComponent<RControl>().fThrust = 20000;
                Missile.GetComponent<RControl>().fTorque = 1000;
                Missile.GetComponent<BaseCreator>().TeamID = iTeam;
                // Cargo is the Attach value, 1 when launched from AIProcess.
                Missile.GetComponent<BaseCreator>().iChosenCargo = Attach;
                Missile.gameObject.transform.Translate(0, 0, 15);
                StartCoroutine(b.simulateLander(Missile, 1.1f));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the first ready base, readying it again over the team's fReadyUpTime, or -1 if none
    /// is ready or the list is null.
    /// </summary>
    int BaseAvailability()
    {
        if (TeamManager.Teams[iTeam].Bases != null)
        {
            for (int i = 0; i < TeamManager.Teams[iTeam].Bases.Count; i++)
            {
                if (TeamManager.Teams[iTeam].Bases[i].bReady)
                {
                    TeamManager.Teams[iTeam].Bases[i].ReadyUp(TeamManager.Teams[iTeam].fReadyUpTime);
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Adds value2 and wraps a sum above 360 down once: 350 plus 20 gives 10, but 800 gives 440.
    /// </summary>
    float MaintainAngleBoundsNorm(float value, float value2 = 0)
    {
        if (value + value2 < 0)
        {
            return 360 - value + value2;
        }
        else if (value + value2 > 360)
        {
            return value + value2 - 360;
        }
        return value + value2;
    }
    /// <summary>
    /// Distance between a and -b around the circle, at most 180: (30, -50) gives 20, (350, -10)
    /// gives 20.
    /// </summary>
    float AngleDistance(float a, float b = 0)
    {
        a += b;
        if (a < 0)
            a *= -1;
        return a > 180 ? 360 - a : a;
    }

    /// <summary>
    /// Called from Controller once a rocket is in position: desired altitude 0 ends its altitude
    /// thrust, set angle 180 becomes its steering offset, and iAction takes the rocket's own ID,
    /// which picks its end action in Controller.UpdateControl.
    /// </summary>
    public void InPosition(GameObject rocket)
    {
        rocket.GetComponent<Controller>().fDesiredAltitude = 0;
        rocket.GetComponent<Controller>().fSetAngle = 180;
        rocket.GetComponent<Controller>().iAction = rocket.GetComponent<Controller>().iRocketID;
    }
}
