/*
 * Builds the server-side playing field and keeps shared lookups for bases, rockets and surfaces.
 * OnStartServer spawns the team manager, world info, moon and water. It then lays out a square
 * grid of Block pieces whose depth grows toward the edges, adds stepped rims on all four sides,
 * darkens the middle cells, and finally creates four rotated surfaces and calls init on each. The
 * static lists and surfaceManager are created in OnStartServer, so the static base helpers assume
 * it has already run. CheckBaseIntegrity ties the parts together: it reads a base's cube health,
 * finds the base in TeamManager.Teams, and on destruction removes it from its team and surface and
 * pays the attacker.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;


public class Generate : NetworkBehaviour
{

    /// <summary>
    /// Grid blocks from OnStartServer in creation order, four per grid cell; the centre recolouring
    /// depends on that layout. Rim blocks from drawVertical and drawHorizontal are not added here.
    /// </summary>
    List<GameObject> References;

    //basestuff
    public static List<GameObject> Bases;
    /// <summary>
    /// Parallel to Bases: entry i of Bases, BaseTeam and BaseAngle describe the same base, and
    /// AddBase appends to all three together so the indices stay in step.
    /// </summary>
    public static List<int> BaseTeam;
    public static List<float> BaseAngle;

    //surfaceStuff
    public static List<GameObject> ParentSurfaces;


    /// <summary>
    /// The grid has 2*iLayerSize-1 cells per side, spaced 4 units apart; 3 gives x and y positions
    /// -8, -4, 0, 4, 8. Zero skips the grid, the rims and the recolouring.
    /// </summary>
    public int iLayerSize;
    /// <summary>
    /// A block's z is ExtrusionFactor times its row or column depth value, minus 3, plus random
    /// jitter.
    /// </summary>
    public float ExtrusionFactor;
    public GameObject Block;
    /// <summary>
    /// Half-width, in cells, of the darkened cross through the grid centre.
    /// </summary>
    public int rigidLayer;
    /// <summary>
    /// Half-width, in cells, of the fully darkened square around the grid centre.
    /// </summary>
    public int circularRigidLayer;
    public GameObject PrefabWater;
    public GameObject gWater;
    /// <summary>
    /// Set from the water child's x scale times 40, and only when a grid is built.
    /// </summary>
    public static float fWaterSize;
    private int iCubeGroup;

    /// <summary>
    /// Prefabs for the first to fourth surfaces, chosen by position in SurfaceInstanceManager.
    /// </summary>
    public GameObject gSurfaceA;
    public GameObject gSurfaceB;
    public GameObject gSurfaceC;
    public GameObject gSurfaceD;
    /// <summary>
    /// Used both as a prefab and as the spawn position for the world info object.
    /// </summary>
    public GameObject gMoon;
    public GameObject gWorldInfo;
    /// <summary>
    /// Created in OnStartServer; CheckBaseIntegrity uses it to unlink destroyed bases from their
    /// surface.
    /// </summary>
    public static SurfaceManager surfaceManager;

    public GameObject gTeamManager;
    public GameObject PrefabTeamMananger;

    public Material mDarkCenter;


    /// <summary>
    /// Server-only setup. Each object is spawned right after Instantiate so that clients receive
    /// it. The static lists are recreated here, which clears any earlier base data.
    /// </summary>
    public override void OnStartServer(){
        gTeamManager = Instantiate(PrefabTeamMananger, PrefabTeamMananger.transform.position, Quaternion.identity);
        NetworkServer.Spawn(gTeamManager);

        GameObject worldInfo = Instantiate(gWorldInfo, gMoon.transform.position, Quaternion.identity);
        NetworkServer.Spawn(worldInfo);
        GameObject moon = Instantiate(gMoon, gMoon.transform.position, Quaternion.identity);
        NetworkServer.Spawn(moon);

        gWater = Instantiate(PrefabWater, new Vector3(0f, 0f, -3f), Quaternion.identity);
        NetworkServer.Spawn(gWater);
        References = new List<GameObject>();
        Bases = new List<GameObject>();
        BaseTeam = new List<int>();
        BaseAngle = new List<float>();

        int i=0;
        float ytemp=0f;
        int gridSize, tempMax, tempIndx;

        // gridSize is the outermost coordinate; cells run from -gridSize to gridSize in steps of 4
        // on both axes.
        gridSize = (iLayerSize - 1)*4;
        if (iLayerSize != 0){
            for (i = -(iLayerSize - 1)*4; i <= (iLayerSize - 1)*4; i += 4)
            {
                for (int j = -gridSize; j <= gridSize; j+=4)
                {
                    // tempMax is 1 only on the two outermost columns, because the integer division
                    // j/gridSize is 0 for every inner j. With iLayerSize 1, gridSize is 0 but j is
                    // only ever 0, so no division by zero happens.
                    if (j > 0)
                    {
                        tempMax = j / gridSize;
                    }
                    else if (j < 0)
                    {
                        tempMax = j / (-gridSize);
                    }
                    else
                    {
                        tempMax = 0;
                    }
                    // The row depth uses integer division, which truncates toward zero, so it is
                    // not symmetric. With iLayerSize 3, i = 8 gives (9/2)*4 = 16, i = 4 gives 8, i
                    // = -4 gives 4 and i = -8 gives 12.
                    if (i > 0)
                    {
                        tempIndx = ((i + 1) / (iLayerSize - 1)) * 4;
                    }
                    else if (i < 0)
                    {
                        tempIndx = ((i + 1) / -(iLayerSize - 1)) * 4;
                    }
                    else
                    {
                        tempIndx = 0;
                    }

                    // The larger of the row value and the column value sets the depth.
                    if (tempIndx > tempMax)
                    {
                        ytemp = ExtrusionFactor * (tempIndx) - 3f;
                    }
                    else
                    {
                        ytemp = ExtrusionFactor * (tempMax) - 3f;
                    }
                    // Random.Range with int bounds excludes the upper bound, so each jitter is -2
                    // to 1. The second block of a pair adds a further jitter on top of the first.
                    ytemp += Random.Range(-2, 2);
                    // Each cell gets two opposite-facing blocks at y = i+1 and then two at y =
                    // i-1, so References grows by four per cell in a fixed order.
                    References.Add(Instantiate(Block, new Vector3(j, i + 1, ytemp), Quaternion.Euler(0, 90, 0)));
                    NetworkServer.Spawn(References[References.Count - 1]);
                    iCubeGroup = References.Count-1;
                    ytemp += Random.Range(-2, 2);
                    References.Add(Instantiate(Block, new Vector3(j, i + 1, ytemp), Quaternion.Euler(0, 270, 180)));
                    NetworkServer.Spawn(References[References.Count - 1]);

                    // The lower pair uses i-1 for its row depth: with iLayerSize 3, i = 8 gives
                    // (7/2)*4 = 12 and i = -8 gives (-9/-2)*4 = 16.
                    if (i > 0)
                    {
                        tempIndx = ((i - 1) / (iLayerSize - 1)) * 4;
                    }
                    else if (i < 0)
                    {
                        tempIndx = ((i - 1) / -(iLayerSize - 1)) * 4;
                    }else
                    {
                        tempIndx = 0;
                    }

                    if (tempIndx > tempMax)
                    {
                        ytemp = ExtrusionFactor * (tempIndx) - 3f;
                    }
                    else
                    {
                        ytemp = ExtrusionFactor * (tempMax) - 3f;
                    }
                    ytemp += Random.Range(-2, 2);
                    References.Add(Instantiate(Block, new Vector3(j, i - 1, ytemp), Quaternion.Euler(0, 90, 0)));
                    NetworkServer.Spawn(References[References.Count-1]);
                    ytemp += Random.Range(-2, 2);
                    References.Add(Instantiate(Block, new Vector3(j, i - 1, ytemp), Quaternion.Euler(0, 270, 180)));
                    NetworkServer.Spawn(References[References.Count - 1]);
                }
            }

            // The rims are drawn after the grid and are not stored, so References still holds only
            // grid blocks when the recolouring below counts them.
            drawVertical(true, gridSize);
            drawVertical(false, gridSize);
            drawHorizontal(false, gridSize);
            drawHorizontal(true, gridSize);

            int refCount = References.Count;
            // refCount/4 is the cell count n*n, so gridEdgeCount is n, the cells per side. The
            // centre cell number is n/2 + 0.5, for example 3 when n is 5.
            float gridEdgeCount = Mathf.Sqrt(refCount / 4);
            float gridVertCount;

            for (float k = 1; k <= gridEdgeCount; k++)
            {
                // k runs over grid rows (the outer i loop) and j over columns, both counting from
                // 1.
                if (k >= gridEdgeCount / 2 + 0.5 - rigidLayer && k <= gridEdgeCount / 2 + 0.5 + rigidLayer)
                {
                    for (float j = 1; j <= gridEdgeCount; j++)
                    {
                        if (j >= gridEdgeCount / 2 + 0.5 - rigidLayer && j <= gridEdgeCount / 2 + 0.5 + rigidLayer)
                        {
                            // Inside this band only the centre row and the centre column are
                            // darkened, which makes a cross reaching rigidLayer cells out from the
                            // centre.
                            if (j == gridEdgeCount / 2 + 0.5 || k == gridEdgeCount / 2 + 0.5)
                            {
                                // refCount/n² is 4, so this is 4*((k-1)*n + j) - 3, and the loop
                                // touches indices 4*((k-1)*n + j) - 4 to - 1, the four blocks of
                                // that cell. For n = 5, k = 3, j = 3 the start is 49 and the
                                // indices are 48 to 51.
                                gridVertCount = (refCount / (Mathf.Pow(gridEdgeCount,2f))) * (k * gridEdgeCount) - (gridEdgeCount - j)*4f - 3f;
                                for (float p = gridVertCount; p < (gridVertCount+4f); p++)
                                {
                                    References[Mathf.RoundToInt(p)-1].GetComponent<MaterialSync>().ChangeColour(new Vector3(mDarkCenter.color.r, mDarkCenter.color.g, mDarkCenter.color.b));
                                }
                            }
                        }
                    }
                }
                // The second pass darkens every cell whose row and column both lie within
                // circularRigidLayer of the centre.
                if (k >= gridEdgeCount / 2 + 0.5 - circularRigidLayer && k <= gridEdgeCount / 2 + 0.5 + circularRigidLayer)
                {
                    for (float j = 1; j <= gridEdgeCount; j++)
                    {
                        if (j >= gridEdgeCount / 2 + 0.5 - circularRigidLayer && j <= gridEdgeCount / 2 + 0.5 + circularRigidLayer)
                        {
                            gridVertCount = (refCount / (Mathf.Pow(gridEdgeCount, 2f))) * (k * gridEdgeCount) - (gridEdgeCount - j) * 4f - 3f;
                            for (float p = gridVertCount; p < (gridVertCount + 4f); p++)
                            {
                                References[Mathf.RoundToInt(p) - 1].GetComponent<MaterialSync>().ChangeColour(new Vector3(mDarkCenter.color.r, mDarkCenter.color.g, mDarkCenter.color.b));
                            }
                        }
                    }
                }
            }
            fWaterSize = gWater.transform.GetChild(0).transform.localScale.x * 40;
        }
        //surfaceManger constructor
        surfaceManager = new SurfaceManager();
        //the argument is how many instances to create
        SurfaceInstanceManager(4);
        // init runs only after all four surfaces exist and are registered in surfaceManager.
        for (int j = 0; j < surfaceManager.surfaces.Count; j++)
        {
            surfaceManager.surfaces[j].surfaceGen.init();
        }

    }

    /// <summary>
    /// Instantiates and spawns iAmount surfaces, choosing prefab A to D by position, and records
    /// each one in surfaceManager with an evenly spaced Y rotation.
    /// </summary>
    void SurfaceInstanceManager(int iAmount)
    {
        ParentSurfaces = new List<GameObject>();
        SurfaceGenerate surfaceGen;
        //the rotation of each surface
        float rotation = 0;
        for (int i = 1; i <= iAmount; i++)
        {
            if (i == 1)
            {
                ParentSurfaces.Add(Instantiate(gSurfaceA, Vector3.zero, Quaternion.identity));
            }
            else if (i == 2)
            {
                ParentSurfaces.Add(Instantiate(gSurfaceB, Vector3.zero, Quaternion.identity));
            }
            else if (i == 3)
            {
                ParentSurfaces.Add(Instantiate(gSurfaceC, Vector3.zero, Quaternion.identity));
            }
            else if (i == 4)
            {
                ParentSurfaces.Add(Instantiate(gSurfaceD, Vector3.zero, Quaternion.identity));
            }
            else
            {
                Debug.Log("error");
            }
            // The generator component is fetched from the new instance and stored with it in its
            // Surface record.
            surfaceGen = ParentSurfaces[ParentSurfaces.Count - 1].GetComponent<SurfaceGenerate>();

            NetworkServer.Spawn(ParentSurfaces[ParentSurfaces.Count - 1]);

            surfaceManager.surfaces.Add(new Surface( ParentSurfaces[ParentSurfaces.Count - 1], surfaceGen, rotation));
            // The Surface record and the generator get the same angle. The step added afterwards
            // is 360/iAmount with integer division, so 4 surfaces get 0, 90, 180 and 270.
            surfaceGen.fYrotation = rotation;
            //divided by number of Instances
            rotation += 360/iAmount;

        }
        

    }

    /// <summary>
    /// Float version of the row-depth formula in OnStartServer: (iY + x) divided by
    /// ±(iLayerSize-1), times 4, or 0 when iY is 0. There is no truncation, so iLayerSize 3 with iY
    /// = 8 and x = -1 gives 14.
    /// </summary>
    float iYratio(float iY, float x)
    {
        if (iY > 0)
        {
            return ((iY + x)/(iLayerSize-1)) * 4;
        }
        else if (iY < 0)
        {
            return ((iY + x)/-(iLayerSize-1)) * 4;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Adds a stepped rim beside the grid at x = ±(gridSize+3). Each pass places a column of blocks
    /// at a fixed x for every row from xmin to xmax. It then moves x 2 units further out and trims
    /// one row off each end. With iTrueLayer 8 the spans are 16 and then 8, so two passes run;
    /// iTrueLayer 0 runs none.
    /// </summary>
    void drawHorizontal(Boolean bPositive, int iTrueLayer)
    {
        float ytemp;
        int xmin = -iTrueLayer;
        int xmax = iTrueLayer;
        int xindx = 0;
        if (bPositive)
        {
            xindx = ((iLayerSize-1) *4) +3;
        }
        else
        {
            xindx = -((iLayerSize - 1)*4) - 3;
        }
        while(xmax - xmin > 2)
        {
            for (int i = -iTrueLayer; i <= iTrueLayer; i+=4)
            {
                // The depth follows row i, one unit below it, through iYratio.
                ytemp = ExtrusionFactor * iYratio(i, -1) - 3f;
                // Each end row gets one block, oriented by side, and each inner row gets an
                // opposite-facing pair. Random.Range(-1, 1) with ints yields -1 or 0.
                if (i == xmin)
                {
                    ytemp += Random.Range(-1, 1);
                    if (bPositive)
                    {
                        GameObject R = Instantiate(Block, new Vector3(xindx, i, ytemp), Quaternion.Euler(90, 270, 180));
                        NetworkServer.Spawn(R);
                    }
                    else
                    {
                        GameObject R = Instantiate(Block, new Vector3(xindx, i, ytemp), Quaternion.Euler(90, 270, 0));
                        NetworkServer.Spawn(R);
                    }
                }
                else if (i == xmax)
                {
                    ytemp += Random.Range(-1, 1);
                    if (bPositive)
                    {
                        GameObject R = Instantiate(Block, new Vector3(xindx, i, ytemp), Quaternion.Euler(270, 270, 0));
                        NetworkServer.Spawn(R);
                    }
                    else
                    {
                        GameObject R = Instantiate(Block, new Vector3(xindx, i, ytemp), Quaternion.Euler(270, 270, 180));
                        NetworkServer.Spawn(R);
                    }
                }
                else if (i > xmin && i < xmax)
                {
                    ytemp += Random.Range(-1, 1);
                    GameObject R = Instantiate(Block, new Vector3(xindx, i, ytemp), Quaternion.Euler(90, 180, 90));
                    NetworkServer.Spawn(R);

                    ytemp += Random.Range(-1, 1);
                    R = Instantiate(Block, new Vector3(xindx, i, ytemp), Quaternion.Euler(270, 0, 90));
                    NetworkServer.Spawn(R);
                }
            }
            if (bPositive)
            {
                xindx += 2;
            }
            else
            {
                xindx -= 2;
            }
            xmin += 4;
            xmax -= 4;
        }
    }

    /// <summary>
    /// Mirror of drawHorizontal for the top and bottom edges. Blocks run along x at y = xindx - 1,
    /// which starts at gridSize+3 or -gridSize-3 and moves 2 units outward per pass.
    /// </summary>
    void drawVertical(Boolean bPositive, int iTrueLayer)
    {

        float ytemp;
        int xmin = -iTrueLayer;
        int xmax = iTrueLayer;
        int xindx = 0;
        if (bPositive)
        {
            xindx = ((iLayerSize - 1) * 4) + 4;
        }
        else
        {
            xindx = -((iLayerSize - 1) * 4) - 2;
        }
        while (xmax - xmin > 2)
        {
            for (int i = -iTrueLayer; i <= iTrueLayer; i += 4)
            {
                // The depth depends on the pass position xindx, not on i, so every block in a pass
                // shares one base depth before jitter. With iLayerSize 3 and bPositive, the first
                // pass uses iYratio(12, -1) = 22.
                ytemp = ExtrusionFactor * iYratio(xindx, -1) - 3f;
                if (i == xmin)
                {
                    ytemp += Random.Range(-1, 1);
                    if (bPositive)
                    {
                        GameObject R = Instantiate(Block, new Vector3(i, xindx - 1, ytemp), Quaternion.Euler(0, 270, 0));
                        NetworkServer.Spawn(R);
                    }
                    else
                    {
                        GameObject R = Instantiate(Block, new Vector3(i, xindx - 1, ytemp), Quaternion.Euler(0, 270, 180));
                        NetworkServer.Spawn(R);
                    }
                }
                else if (i == xmax)
                {
                    ytemp += Random.Range(-1, 1);
                    if (bPositive)
                    {
                        GameObject R = Instantiate(Block, new Vector3(i, xindx - 1, ytemp), Quaternion.Euler(0, 90, 0));
                        NetworkServer.Spawn(R);
                    }
                    else
                    {
                        GameObject R = Instantiate(Block, new Vector3(i, xindx - 1, ytemp), Quaternion.Euler(0, 90, 180));
                        NetworkServer.Spawn(R);
                    }
                }
                else if (i > xmin && i < xmax)
                {
                    ytemp += Random.Range(-1, 1);
                    GameObject R = Instantiate(Block, new Vector3(i, xindx - 1, ytemp), Quaternion.Euler(0, 270, 180));
                    NetworkServer.Spawn(R);

                    ytemp += Random.Range(-1, 1);
                    R = Instantiate(Block, new Vector3(i, xindx - 1, ytemp), Quaternion.Euler(0, 90, 0));
                    NetworkServer.Spawn(R);
                }
            }
            
            if (bPositive)
            {
                xindx += 2;
            }
            else
            {
                xindx -= 2;
            }
            xmin += 4;
            xmax -= 4;
        }
    }

    //baseStuff
    public static void AddBase(GameObject Base, int Team, float Angle)
    {
        // The three lists exist only after OnStartServer has created them.
        Bases.Add(Base);
        BaseTeam.Add(Team);
        BaseAngle.Add(Angle);
    }
    public static GameObject GetBase(int index)
    {
        return Bases[index];
    }
    /// <summary>
    /// Linear search by reference; a base not found in Bases yields 0.
    /// </summary>
    public static int GetBaseTeamByGameObject(GameObject Team)
    {
        for (int i = 0; i <= Bases.Count - 1; i++)
        {
            if (Team == Bases[i])
            {
                return BaseTeam[i];
            }
        }
        return 0;
    }
    public static int GetBaseTeamByIndex(int index)
    {
        return BaseTeam[index];
    }
    /// <summary>
    /// Recomputes a base's health from its child cubes, then either tears the base down or rescales
    /// its health bar. attackerID selects the reward: 0 pays through SideMenuManager, a positive
    /// value pays that team's entry in TeamManager.Teams, and the default -1 pays nobody.
    /// </summary>
    public static void CheckBaseIntegrity(GameObject BaseParent, int attackerID=-1)
    {
        int RemovedCubes = 0;
        int BaseSize = 0;
        float fHealthLeft = 0;
        CollisionDetect[] Components = BaseParent.GetComponentsInChildren<CollisionDetect>();
        for (BaseSize = 0; BaseSize <= Components.Length - 1; BaseSize++)
        {
            // Only cubes with bUnFreeze false count toward the remaining health.
            if (Components[BaseSize].bUnFreeze == false)
            {
                float health = Components[BaseSize].GetComponent<CollisionDetect>().fCurrentHealth;
                if (health > (health-Components[BaseSize].GetComponent<CollisionDetect>().fHealth / 4)){
                    fHealthLeft += health;
                }
                RemovedCubes += 1;
            }
        }

        int[] BasePosition = BaseFinder(BaseParent);

        float fHealthRatio = 0;
        if (Components.Length > 0)
        {
            // Remaining health is compared with eight cubes at the first cube's full fHealth. With
            // fHealth 100 and four counted cubes at 100, the ratio is 400/800 = 0.5. A base with
            // no cubes keeps a ratio of 0 and counts as destroyed.
            fHealthRatio = fHealthLeft/(8 * Components[0].fHealth);
        }

        if (fHealthRatio <= 0)
        {
            // A base that is not found in any team is left in place, even at zero health.
            if (BasePosition != null)
            {
                Destroy(TeamManager.Teams[BasePosition[0]].Bases[BasePosition[1]].HealthBar);
                // Unity defers Destroy until the end of the frame, so BaseParent can still be
                // matched in baseSurfaceLocation below.
                Destroy(BaseParent);
                TeamManager.Teams[BasePosition[0]].Bases.RemoveAt(BasePosition[1]);
                Camera.main.GetComponentInChildren<TeamManager>().UpdateTeamControl();
                int surfaceLocation = surfaceManager.baseSurfaceLocation(BaseParent);
                surfaceManager.surfaces[surfaceLocation].bases.Remove(BaseParent);
                // The surface becomes unoccupied and its owner is reset to -1 once its last base
                // is gone.
                if (surfaceManager.surfaces[surfaceLocation].bases.Count == 0)
                {
                    surfaceManager.surfaces[surfaceLocation].occupied = false;
                    surfaceManager.surfaces[surfaceLocation].teamOwner = -1;
                }
                if (attackerID == 0)
                {
                    SideMenuManager.ChangeMoney(1000);
                    SideMenuManager.iSideMenuLayer++;
                }
                else if (attackerID > 0)
                {
                    TeamManager.Teams[attackerID].fMoney += 1000;
                }
            }
        }
        else if (BasePosition != null)
        {
            // A base no team holds any more has no bar to update.
            Vector3 tempvec = TeamManager.Teams[BasePosition[0]].Bases[BasePosition[1]].HealthBar.transform.localScale;
            // The bar's current x scale is multiplied by the ratio. The third vector moves from
            // (1,0,0) at ratio 0 to (0,1,0) at ratio 1.
            Camera.main.GetComponentInChildren<TeamManager>().UpdateBaseBar(TeamManager.Teams[BasePosition[0]].Bases[BasePosition[1]].HealthBar, new Vector3(tempvec.x * fHealthRatio, tempvec.y, tempvec.z), new Vector3(1f * (1 - fHealthRatio), 1f * (fHealthRatio), 0f));
        }
    }
    /// <summary>
    /// Returns {team index, base index} for the first entry whose BaseObj is Base, or null if there
    /// is none; teams whose Bases list is null are skipped.
    /// </summary>
    public static int [] BaseFinder(GameObject Base)
    {
        for (int i = 0; i < TeamManager.Teams.Count; i++)
        {
            if (TeamManager.Teams[i].Bases != null)
            {
                for (int j = 0; j < TeamManager.Teams[i].Bases.Count; j++)
                {
                    if (Base == TeamManager.Teams[i].Bases[j].BaseObj)
                    {
                        return new int[2] { i, j };
                    }
                }
            }
        }
        return null;
    }

    //rocket Stuff
    public static int[] RocketFinder(GameObject Rocket)
    {
        // Same search as BaseFinder but over each team's Rockets, returning {team index, rocket
        // index} or null.
        for (int i = 0; i < TeamManager.Teams.Count; i++)
        {
            for (int j = 0; j < TeamManager.Teams[i].Rockets.Count; j++)
            {
                if (Rocket == TeamManager.Teams[i].Rockets[j])
                {
                    return new int[2] { i, j };
                }
            }
        }
        return null;
    }
    /// <summary>
    /// The plain XY distance; z is ignored.
    /// </summary>
    public static float GetDist(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt((new Vector2(a.x - b.x, a.y - b.y)).sqrMagnitude);
    }
    /// <summary>
    /// Length of the XY part of a; z is ignored, as in GetDist.
    /// </summary>
    public static float GetDistFromZero(Vector3 a)
    {
        return Mathf.Sqrt((new Vector2(a.x, a.y)).sqrMagnitude);
    }

    void UNetVersion()
    {

    }
    /// <summary>
    /// Returning false tells UNet that nothing was written, so this behaviour sends no state, and
    /// OnDeserialize reads nothing to match.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        return;
    }

}
