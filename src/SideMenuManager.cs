/*
 * Runs the in-game side menu of a networked rocket game built on Unity's UNet high-level API. It
 * covers rocket and attachment purchase, which debits and refunds a static money balance, the
 * launch flow, the base-building brush modes, tutorial help pop-ups and stacked text
 * notifications. Start copies scene references from an InstanceInfo component on the main camera,
 * fills the price tables and builds the three rocket buttons. Player clicks then move the static
 * iSideMenuLayer among 0, 2, 3 and 1 and mirror it into animator parameters. Launching is split
 * across the network: server methods spawn the rocket, then ClientRpc and TargetRpc calls apply
 * upgraded stats on every client and reset the menu on the owner. Every money change goes through
 * the static ChangeMoney, which queues a coloured entry and re-checks affordability, while Update
 * eases the displayed balance toward the real one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// As a NetworkBehaviour, the methods marked [Server], [ClientRpc] and [TargetRpc] go through UNet.
/// The static fields (money, menu layer, upgrade points, price tables, player cache) are shared by
/// every instance in the process.
/// </summary>
public class SideMenuManager : NetworkBehaviour
{
    /// <summary>
    /// Index into gRocketSelect of the rocket already paid for, or -1 when none. The index doubles
    /// as the RocketPrice index, which is what FullRefund relies on.
    /// </summary>
    public int iSelectedRocketID = -1;
    /// <summary>
    /// Index into gRocketCustom of the attachment already paid for, or -1 when none. It is reset
    /// whenever the rocket selection changes or a launch resets the menu.
    /// </summary>
    public int iSelectedCustomID = -1;

    //Declare Global Game Objects
    public GameObject gTeamText;

    //Declare Global Animators
    public Animator aAnimate;
    public Animator aAnimate2;
    public Animator aAnimateCross;

    public Animator aUpgradeNotif;
    public GameObject gUpgradeNotif;

    //declare side menu layers
    public static int iSideMenuLayer;
    

    //Declare Rockets
    public GameObject gRocketItem;
    public GameObject gCustomItem;

    /// <summary>
    /// The three rocket buttons built in Start. A button's list position equals its rocket ID, its
    /// RocketPrice index and its sprites index.
    /// </summary>
    public List<GameObject> gRocketSelect;
    /// <summary>
    /// Attachment buttons, thrown away and rebuilt by DisplayCustom on every rocket selection.
    /// OnClickCustom's CustomID is a position in this list.
    /// </summary>
    public List<GameObject> gRocketCustom;

    //Declare Spawn in Rockets
    public GameObject gCustomContentScroll;

    // Declare Send/Launch
    public GameObject gCustomButton;
    public GameObject gLaunchButton;

    //declare upgrade points
    public static int iUpgradePoints;

    // Declare Money
    private static bool bMoneyDisplayChange;
    /// <summary>
    /// Balance currently shown on screen. It trails fMoney, and Update moves it toward fMoney while
    /// bMoneyDisplayChange is set.
    /// </summary>
    private float fLagMoney;
    /// <summary>
    /// The real balance, displayed with a "k" suffix. It is static so the static ChangeMoney and
    /// EnableOnlyAfford can read and change it without an instance.
    /// </summary>
    public static float fMoney;
    /// <summary>
    /// Static copy of MoneyNotifPanel, set in Start so that the static ChangeMoney has a template
    /// to instantiate.
    /// </summary>
    public static GameObject gMoneyTemplate;
    public GameObject MoneyNotifPanel;
	/// <summary>
	/// Money notification objects in creation order. ChangeMoney enqueues at the back and
	/// RemoveMoneyNotification always drops the front.
	/// </summary>
	static Queue<GameObject> qMoneyNotifications;
    /// <summary>
    /// Upper edge of the slot where the next money notification goes. It starts at -100, falls by
    /// 20 per entry and rises by 20 per removal.
    /// </summary>
    static int yMoneyPlace;

    //rockets
    public GameObject ContactRocket;
    public GameObject CarrierRocket;
    public GameObject LanderRocket;
    public GameObject AIContactRocket;
    public GameObject AICarrierRocket;
    public GameObject AILanderRocket;

    //Attachment upgrades
    public int[] iContactUpgrades;
    /// <summary>
    /// Per-stat upgrade levels. Like iContactUpgrades above, they start at 1 in Start and
    /// AllowUpgrade increments them. The carrier and lander arrays hold thrust then health, and the
    /// contact array also holds damage.
    /// </summary>
    public int[] iCarrierUpgrades;
    public int[] iLanderUpgrades;

    /// <summary>
    /// Base price per rocket ID, filled in Start.
    /// </summary>
    public static int[] RocketPrice;
    /// <summary>
    /// Attachment prices: the outer index is the rocket type and the inner index is the attachment
    /// type.
    /// </summary>
    public static List<List<int>> RocketUpgradePrice;

    //Declare bomb attachments
    public List<GameObject> CarrierLoad;

    /// <summary>
    /// Indexed by a button's position in gRocketCustom, not by its attachment type.
    /// </summary>
    public Sprite[] carrierAttachmentSprites;
    public Sprite[] landerAttachmentSprites;

    // Declare Notifications
    public GameObject gLinesep;
    public GameObject gMessage;
    public GameObject gNotificationTemplate;
    /// <summary>
    /// Text notifications stacked on the main canvas, oldest at the front. At most six exist at
    /// once.
    /// </summary>
    Queue<GameObject> qNotifications;
    /// <summary>
    /// While true, Update counts fCountdown down and removes the oldest notification each time it
    /// reaches zero. An empty-queue removal clears it.
    /// </summary>
    bool bEmptyOn;
    /// <summary>
    /// Y position for the next text notification. It starts at -150, rises 50 per add and falls 50
    /// per removal, so it always sits just above the newest entry.
    /// </summary>
    int yPlace;
    /// <summary>
    /// Seconds left before Update removes the oldest notification. RemoveNotification resets it to
    /// 2.
    /// </summary>
    float fCountdown;

    //fuel
    public GameObject FuelIndicator;

    //PullAssist
    public GameObject PullAssist;

    //Declare Sprites
    public Sprite[] sprites;

    //Declare Help Notification
    public GameObject gHelpNotification;
    public Animator aAnimateHelp;


    public Animator aAnimateBaseBuilding;
    public GameObject gAddButton;
    public GameObject gRemoveButton;
    /// <summary>
    /// Stack of blocks picked up by the remover brush. The adder brush places them back last-in,
    /// first-out, and tBlockCount shows the count.
    /// </summary>
    List<GameObject> gSelectedBlocks;
    /// <summary>
    /// Base positions of the current turn's team, delivered one at a time through AddBaseLoc. Each
    /// brush coroutine resets it to null before asking for a fresh set.
    /// </summary>
    List<Vector3> baseLocations;
    /// <summary>
    /// Set by AddBaseLoc when the call is flagged as the last one. The brush coroutines wait on it
    /// before they start reading baseLocations.
    /// </summary>
    bool endTransmission;
    public Text tBlockCount;

    //tutorial list
    public List<Notification> notifications;
    /// <summary>
    /// True from the moment a help pop-up is shown until its delayed freeze fires or it is
    /// dismissed. It stops a late DelayedFreeze from pausing the game after the pop-up has closed.
    /// </summary>
    public bool bStillDelayed;

    /// <summary>
    /// Id of the help notification on screen. RemoveHelpNotification acts only while the front of
    /// the list still has this id.
    /// </summary>
    int currentIndexNotif;

    //Videos
    public VideoClip[] clips;
    /// <summary>
    /// Plays clips[videoId] for help pop-ups whose GUI state is 3.
    /// </summary>
    public VideoPlayer player;


    //new network
    //my player
    static Player myPlayer;




    //base building

    bool bAddBlocks;
    /// <summary>
    /// Backing flags for AddBlocksMode and RemoveBlocksMode. The brush coroutines poll them as
    /// their loop conditions, so clearing one ends that loop at its next check.
    /// </summary>
    bool bRemoveBlocks;

    void Start()
    {

        // Must run first: the lines below use gCustomButton, gLaunchButton, MoneyNotifPanel,
        // gRocketItem and sprites, which are only set by this copy from InstanceInfo.
        InitVariables();

        

        // Replaces the reference just copied from InstanceInfo with whatever scene object carries
        // the "RocketCustomContent" tag.
        gCustomContentScroll = GameObject.FindGameObjectWithTag("RocketCustomContent");

        // Has to happen before any ChangeMoney call, because that static method instantiates
        // gMoneyTemplate.
        gMoneyTemplate = MoneyNotifPanel;

        DisplayUpgradeNotif(false);

        // Neither button is usable until a rocket (and, for non-Missile rockets, an attachment)
        // has been chosen.
        gCustomButton.GetComponent<Button>().interactable = false;
        gLaunchButton.GetComponent<Button>().interactable = false;

        // First automatic notification removal comes two seconds after notifications start.
        fCountdown = 2;

        // Both queues must exist before AddNotification or ChangeMoney runs; enqueuing on a null
        // queue would throw a NullReferenceException.
        qNotifications = new Queue<GameObject>();
        qMoneyNotifications = new Queue<GameObject>();

        yPlace = -150;
        yMoneyPlace = -100;

        // Levels start at 1, so even an unupgraded launch gets one step of bonus from the formula
        // in LaunchRocket. For example, thrust 50 becomes 50 + 50/10 × 1 = 55.
        iContactUpgrades = new int[] {1,1,1};
        iCarrierUpgrades = new int[] { 1,1 };
        iLanderUpgrades = new int[] { 1,1 };

        fMoney = 0;
        fLagMoney = 0;

        // Indexed by rocket ID: Missile 0, Bomber 500, Lander 1000.
        RocketPrice = new int[] { 0, 500, 1000 };
        // Three inner lists are added in turn. Count - 1 always points at the list just added, so
        // the first block fills the Bomber prices at index 1 and the second fills the Lander
        // prices at index 2. Index 0 stays empty, and DisplayCustom never reads it because the
        // Missile has no attachments.
        RocketUpgradePrice = new List<List<int>>();

        RocketUpgradePrice.Add(new List<int>());
        RocketUpgradePrice.Add(new List<int>());

        // Bomber prices by attachment type: Bomb 0, Nuclear Bomb 2000, Blackhole 2000, Cluster
        // 200, Laser 2000.
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(0);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(2000);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(2000);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(200);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(2000);

        RocketUpgradePrice.Add(new List<int>());

        // Lander prices by attachment type: Turret 0, Base 200, Money 0, Tracker Turret 200, Force
        // field 0.
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(0);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(200);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(0);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(200);
        RocketUpgradePrice[RocketUpgradePrice.Count - 1].Add(0);

        // Shows the starting balance straight away, because Update only rewrites this text after
        // ChangeMoney sets bMoneyDisplayChange.
        GameObject.FindGameObjectWithTag("Money").GetComponent<Text>().text = "$" + Mathf.Round(fMoney) + "k";

        iUpgradePoints = 0;

        //Initialise Rockets
        int id = 0;

        gRocketSelect = new List<GameObject>();
        //Contact
        gRocketSelect.Add(Instantiate(gRocketItem, Vector3.zero, Quaternion.identity));
        gRocketSelect[id].GetComponent<BaseRocket>().SetCost(RocketPrice[gRocketSelect.Count - 1]);
        gRocketSelect[id].GetComponent<BaseRocket>().SetRocketName("Missile");
        gRocketSelect[id].GetComponent<BaseRocket>().SetType(0);
        gRocketSelect[id].GetComponent<BaseRocket>().gCreator = gameObject;
        gRocketSelect[id].GetComponent<BaseRocket>().SetRocketID(id);
        // The offsets passed to Display are 120, 0 and -120 for the three buttons.
        gRocketSelect[id].GetComponent<BaseRocket>().Display(gRocketItem, 120);
        gRocketSelect[id].GetComponent<Image>().sprite = sprites[gRocketSelect.Count - 1];
        id++;
        //Carrier
        gRocketSelect.Add(Instantiate(gRocketItem, Vector3.zero, Quaternion.identity));
        gRocketSelect[id].GetComponent<BaseRocket>().SetCost(RocketPrice[gRocketSelect.Count - 1]);
        gRocketSelect[id].GetComponent<BaseRocket>().SetRocketName("Bomber");
        gRocketSelect[id].GetComponent<BaseRocket>().SetType(1);
        gRocketSelect[id].GetComponent<BaseRocket>().gCreator = gameObject;
        gRocketSelect[id].GetComponent<BaseRocket>().SetRocketID(id);
        gRocketSelect[id].GetComponent<BaseRocket>().Display(gRocketItem, 0);
        gRocketSelect[id].GetComponent<Image>().sprite = sprites[gRocketSelect.Count - 1];
        id++;
        //Lander
        gRocketSelect.Add(Instantiate(gRocketItem, Vector3.zero, Quaternion.identity));
        gRocketSelect[id].GetComponent<BaseRocket>().SetCost(RocketPrice[gRocketSelect.Count - 1]);
        gRocketSelect[id].GetComponent<BaseRocket>().SetRocketName("Lander");
        gRocketSelect[id].GetComponent<BaseRocket>().SetType(2);
        gRocketSelect[id].GetComponent<BaseRocket>().gCreator = gameObject;
        gRocketSelect[id].GetComponent<BaseRocket>().SetRocketID(id);
        gRocketSelect[id].GetComponent<BaseRocket>().Display(gRocketItem, -120);
        gRocketSelect[id].GetComponent<Image>().sprite = sprites[gRocketSelect.Count - 1];


    }

    /// <summary>
    /// Copies every scene reference from the InstanceInfo component on the camera tagged
    /// MainCamera. A missing camera or component makes this throw before the rest of Start runs.
    /// </summary>
    void InitVariables()
    {
        //init global vars
        InstanceInfo instance = Camera.main.GetComponent<InstanceInfo>();

        gTeamText = instance.gTeamText;
        aAnimate = instance.aAnimate;
        aAnimate2 = instance.aAnimate2;
        aAnimateCross = instance.aAnimateCross;
        aUpgradeNotif = instance.aUpgradeNotif;
        gUpgradeNotif = instance.gUpgradeNotif;

        gRocketItem = instance.gRocketItem;
        gCustomItem = instance.gCustomItem;
        gCustomContentScroll = instance.gCustomContentScroll;
        gCustomButton = instance.gCustomButton;
        gLaunchButton = instance.gLaunchButton;

        MoneyNotifPanel = instance.MoneyNotifPanel;

        ContactRocket = instance.ContactRocket;
        CarrierRocket = instance.CarrierRocket;
        LanderRocket = instance.LanderRocket;
        AIContactRocket = instance.AIContactRocket;
        AICarrierRocket = instance.AICarrierRocket;
        AILanderRocket = instance.AILanderRocket;

        CarrierLoad = instance.CarrierLoad;

        gNotificationTemplate = instance.gNotificationTemplate;

        FuelIndicator = instance.FuelIndicator;

        PullAssist = instance.PullAssist;

        sprites = instance.sprites;

        carrierAttachmentSprites = instance.carrierAttachmentSprites;
        landerAttachmentSprites = instance.landerAttachmentSprites;

        gHelpNotification = instance.gHelpNotification;

        aAnimateHelp = instance.aAnimateHelp;
        aAnimateBaseBuilding = instance.aAnimateBaseBuilding;

        gAddButton = instance.gAddButton;
        gRemoveButton = instance.gRemoveButton;

        tBlockCount = instance.tBlockCount;

        clips = instance.clips;
        player = instance.player;
    }

    /// <summary>
    /// Finds the Player on a "Player"-tagged object with isLocalPlayer set and caches it in the
    /// static myPlayer. While no such player exists, it returns null and searches again on the next
    /// access.
    /// </summary>
    public static Player MyPlayer
    {
        get
        {
            if (myPlayer == null)
            {
                GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

                foreach (GameObject g in players)
                {
                    if (g.GetComponent<Player>().isLocalPlayer)
                    {
                        myPlayer = g.GetComponent<Player>();
                    }
                }
            }
            return myPlayer;
        }

        set
        {
            myPlayer = value;
        }
    }

    /// <summary>
    /// The setter acts only on a change. Going false to true sets the flag and starts BlockAdder.
    /// Going true to false clears the flag, which ends BlockAdder's loop at its next check.
    /// Repeating the current value does nothing, so a second loop is never started by setting true
    /// twice.
    /// </summary>
    public bool AddBlocksMode
    {
        get { return bAddBlocks; }
        set
        {
            if (value && !bAddBlocks)
            {
                bAddBlocks = value;

                StartCoroutine(BlockAdder());
            }
            else if (value == false && bAddBlocks == true)
            {
                bAddBlocks = value;
                StopCoroutine(BlockAdder());
            }
        }
    }

    /// <summary>
    /// Same change-only pattern as AddBlocksMode, driving BlockRemover through bRemoveBlocks.
    /// </summary>
    public bool RemoveBlocksMode
    {
        get { return bRemoveBlocks; }
        set
        {
            if (value && !bRemoveBlocks)
            {
                bRemoveBlocks = value;
                StartCoroutine(BlockRemover());
            }
            else if (value == false && bRemoveBlocks == true)
            {
                bRemoveBlocks = value;
                StopCoroutine(BlockRemover());

            }
        }
    }

    //Base building
    public void ActivateBaseBuilder()
    {
        // Hides the side menu, puts the base-building layout into state 2 and enables both brush
        // buttons. It leaves both brushes off until the player picks one, which also ends any
        // brush loop still running.
        Camera.main.GetComponent<Menu>().SideMenuHide(true);

        ToggleBaseBuilder(2);
        gAddButton.GetComponent<Button>().interactable = true;
        gRemoveButton.GetComponent<Button>().interactable = true;

        AddBlocksMode = false;
        RemoveBlocksMode = false;

        // Help id 6 appears at most once, and only offline; see AddHelpNotification.
        AddHelpNotification(6, "Use the +/- buttons to displace blocks within a proximity of your base to create defences!");

    }

    /// <summary>
    /// Undoes ActivateBaseBuilder: the menu comes back, the layout goes to state 1 and the buttons
    /// and brushes are turned off.
    /// </summary>
    public void DeactivateBaseBuilder()
    {
        Camera.main.GetComponent<Menu>().SideMenuHide(false);

        ToggleBaseBuilder(1);
        gAddButton.GetComponent<Button>().interactable = false;
        gRemoveButton.GetComponent<Button>().interactable = false;
        AddBlocksMode = false;
        RemoveBlocksMode = false;
    }

    /// <summary>
    /// The button for the mode just chosen is disabled and the other one enabled, so the pair works
    /// as a switch. Turning the other mode off ends its loop.
    /// </summary>
    public void AddBlocks()
    {
        gAddButton.GetComponent<Button>().interactable = false;
        gRemoveButton.GetComponent<Button>().interactable = true;
        AddBlocksMode = true;
        RemoveBlocksMode = false;
        AddHelpNotification(7, "Brush to add blocks.");
    }

    public void RemoveBlocks()
    {
        gAddButton.GetComponent<Button>().interactable = true;
        gRemoveButton.GetComponent<Button>().interactable = false;
        AddBlocksMode = false;
        RemoveBlocksMode = true;
        AddHelpNotification(8, "Brush on blocks to remove.");
    }

    /// <summary>
    /// Asks the local player for the current turn's base positions, then polls every 0.1 s until
    /// AddBaseLoc delivers the last one. While the add mode stays on and the left button is held,
    /// it tries every 0.05 s to place the most recently removed block under the pointer. If the
    /// last AddBaseLoc never arrives, the wait loop never exits.
    /// </summary>
    public IEnumerator BlockAdder()
    {
        float maxAddDistance = 30;
        //get avaialble locations for current player
        endTransmission = false;
        // Clearing the list makes AddBaseLoc start a fresh one, so no positions from an earlier
        // brush session are reused.
        baseLocations = null;
        MyPlayer.GetAvailableLocations(TeamManager.TurnID);

        while (!endTransmission)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Created lazily because either brush may run first; the stack survives across sessions.
        if (gSelectedBlocks == null)
        {
            gSelectedBlocks = new List<GameObject>();
        }

        while (AddBlocksMode)
        {
            if (Input.GetMouseButton(0))
            {
                Ray TouchRay = Camera.main.ScreenPointToRay(Input.mousePosition);

                Vector3 p = (Input.mousePosition);
                // For ScreenToWorldPoint, z is the distance in front of the camera. With the
                // camera at z = -20 this gives 17, which for a camera looking along +z lands the
                // point at world z = -3.
                p.z = -(Camera.main.transform.position.z + 3);

                p = Camera.main.ScreenToWorldPoint(p);

                bool allowed = false;

                //check all bases
                for (int i = 0; i < baseLocations.Count && !allowed; i++)
                {
                    float xOffset = p.x - baseLocations[i].x;
                    float yOffset = p.y - baseLocations[i].y;
                    float hypo = Mathf.Abs(Mathf.Sqrt((xOffset * xOffset) + (yOffset * yOffset)));

                    if (hypo < maxAddDistance)
                    {
                        allowed = true;
                    }
                }

                if (allowed)
                {
                    RaycastHit Hit;
                    // A block is placed only where the camera ray hits no collider and only while
                    // the stack holds a block, so blocks never go on top of existing geometry.
                    Physics.Raycast(TouchRay, out Hit);
                    if (Hit.collider == null && gSelectedBlocks.Count > 0)
                    {
                        // Places the top of the stack at p, pops it and updates the on-screen
                        // count.
                        MyPlayer.DisplaceBlock(p, gSelectedBlocks[gSelectedBlocks.Count - 1]);
                        gSelectedBlocks.RemoveAt(gSelectedBlocks.Count - 1);
                        tBlockCount.text = gSelectedBlocks.Count.ToString();
                    }
                }
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    //removing blocks
    public IEnumerator BlockRemover()
    {
        // Same wait for base positions as BlockAdder. Then, every 0.04 s while the button is held,
        // it collects everything within 1.5 units of the pointer, provided the pointer is within
        // 30 units of a base. Each hit object with a CollisionDetect whose bSurface is set is
        // pushed onto the stack and toggled off through the local player.
        float strokeRadius = 1.5f;
        float maxRemovalDistance = 30;

        //get avaialble locations for current player

        endTransmission = false;
        baseLocations = null;
        MyPlayer.GetAvailableLocations(TeamManager.TurnID);

        while (!endTransmission)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (gSelectedBlocks == null)
        {
            gSelectedBlocks = new List<GameObject>();
        }

        while (RemoveBlocksMode)
        {
            if (Input.GetMouseButton(0))
            {
                bool allowed = false;

                Vector3 p = (Input.mousePosition);
                p.z = -(Camera.main.transform.position.z + 3);

                p = Camera.main.ScreenToWorldPoint(p);
                // Pins the brush centre to z = -3, the depth BlockAdder's conversion also
                // produces, so the sphere test and block placement use the same plane.
                p.z = -3;

                for (int i = 0; i < baseLocations.Count && !allowed; i++)
                {
                    float xOffset = p.x - baseLocations[i].x;
                    float yOffset = p.y - baseLocations[i].y;
                    float hypo = Mathf.Abs(Mathf.Sqrt((xOffset * xOffset) + (yOffset * yOffset)));

                    if (hypo < maxRemovalDistance)
                    {
                        allowed = true;
                    }
                }

                if (allowed)
                {
                    Collider[] hitColliders = Physics.OverlapSphere(p, strokeRadius);

                    for (int i = 0; i < hitColliders.Length; i++)
                    {

                        // Colliders without a CollisionDetect, or with bSurface false, are
                        // skipped, so only surface blocks can be picked up.
                        if (hitColliders[i].gameObject.GetComponent<CollisionDetect>() != null)
                        {
                            if (hitColliders[i].gameObject.GetComponent<CollisionDetect>().bSurface)
                            {
                                gSelectedBlocks.Add(hitColliders[i].gameObject);
                                MyPlayer.ToggleBlock(false, hitColliders[i].gameObject);
                            }
                        }
                    }

                    // The count is refreshed on every allowed stroke, even one that picked up
                    // nothing.
                    tBlockCount.text = gSelectedBlocks.Count.ToString();
                }
            }

            yield return new WaitForSeconds(0.04f);
        }
    }

    /// <summary>
    /// Callback that receives one base position per call. Passing end = true on the last call
    /// releases whichever brush coroutine is waiting on endTransmission. The list is created here
    /// because the brushes reset it to null.
    /// </summary>
    public void AddBaseLoc(Vector3 pos, bool end)
    {
        if (baseLocations == null)
        {
            baseLocations = new List<Vector3>();
        }

        baseLocations.Add(pos);
        endTransmission = end;
    }

    //Set timescale to 0 (stops time) Displays notification
    public void AddHelpNotification(int id, string message = "", int gui = -1, int videoId = -1)
    {
        // Only offline, and only for ids never shown before: the PlayerPrefs key "helpID" + id is
        // set to 1 when the pop-up is displayed. The notification is queued, and it is shown
        // immediately only when it is the sole pending entry. Later ones wait for
        // RemoveHelpNotification, which chains to the next. Because the key is written on display
        // rather than on queueing, the same id queued twice before showing appears twice.
        if (!NetManager.online)
        {
            if(PlayerPrefs.GetInt("helpID" + id) == 0)
            {
                if (notifications == null)
                {
                    notifications = new List<Notification>();
                }

                notifications.Add(new Notification(id, message, gui, videoId));

                if (notifications.Count == 1)
                {
                    DisplayNotification(0);
                }
            }
        }
    }

    /// <summary>
    /// After waitTime, pauses the game by setting Time.timeScale to 0. It does so only if the
    /// pop-up is still pending and still at the front with the same id. bStillDelayed is tested
    /// first, so once RemoveHelpNotification has cleared it, an emptied list is never indexed here.
    /// </summary>
    public IEnumerator DelayedFreeze(int targetId, float waitTime = 0.5f)
    {
        yield return new WaitForSeconds(waitTime);
        if(notifications != null)
        {
            if (bStillDelayed && notifications[0].getId() == targetId)
            {
                //freeze time (turn based)
                Time.timeScale = 0;

                bStillDelayed = false;
            }
        }
    }

    //Set timescale back to 1 (starts time again) Removes notification
    public void RemoveHelpNotification()
    {
        // Acts only if the front entry is the one on screen. It closes the pop-up, resets the GUI
        // state to 0, restarts time and removes the entry. Time.timeScale must be 1 before
        // DelayedNext starts, because its WaitForSeconds uses scaled time and would never finish
        // while the game is paused.
        if(notifications.Count != 0)
        {
            if (currentIndexNotif == notifications[0].getId())
            {
                bStillDelayed = false;

                aAnimateHelp.SetBool("isOpen", false);
                DisplayGui(0);
                
                Time.timeScale = 1;
                notifications.RemoveAt(0);

                if (notifications.Count>0)
                {
                    StartCoroutine(DelayedNext());
                }
            }
        }
    }

    /// <summary>
    /// A 0.2 s gap before the next queued pop-up is shown.
    /// </summary>
    private IEnumerator DelayedNext()
    {
        yield return new WaitForSeconds(0.2f);
        DisplayNotification();
    }

    //Display notification - private use only
    private void DisplayNotification(int index = 0)
    {
        // Does nothing while a pop-up is already open. This is why AddHelpNotification and
        // DelayedNext only ever display index 0.
        if (!aAnimateHelp.GetBool("isOpen"))
        {
            aAnimateHelp.SetBool("isOpen", true);
            gHelpNotification.GetComponentInChildren<Text>().text = notifications[index].getMessage();
            currentIndexNotif = notifications[index].getId();

            if(notifications[index].getGui() != -1)
            {
                // A video plays only for GUI state 3 with a video id. For example, LaunchRocket's
                // help id 4 passes gui 3 and video 0, so clips[0] plays.
                if (notifications[index].getGui() == 3 && notifications[index].getVideoId() != -1)
                {
                    player.clip = clips[notifications[index].getVideoId()];
                    player.Play();
                }

                DisplayGui(notifications[index].getGui());
            }

            //Initiate Freeze
            //check to see its not displayed before
            PlayerPrefs.SetInt("helpID" + notifications[index].getId(), 1);
            bStillDelayed = true;
            float delayTime;
            // Pop-ups without a GUI state freeze the game after 0.5 s; those with one wait 1.0 s.
            if (notifications[index].getGui() == -1)
            {
                delayTime = 0.5f;
            }
            else
            {
                delayTime = 1.0f;
            }

            StartCoroutine(DelayedFreeze(notifications[index].getId(), delayTime));
        }
    }

    /// <summary>
    /// Sets the help animator's layout state; 0 is the reset value used on dismissal.
    /// </summary>
    private void DisplayGui(int gui = 0)
    {
        aAnimateHelp.SetInteger("iState", gui);
    }

    //update called once per frame
    void Update()
    {
        // While notifications are pending, counts 2 s down and removes the oldest.
        // RemoveNotification restores the 2 s, so entries leave one about every two seconds. The
        // first call that finds the queue empty clears bEmptyOn.
        if (bEmptyOn)
        {
            if (fCountdown > 0)
            {
                fCountdown -= Time.deltaTime;
            }
            else
            {
                RemoveNotification();
            }
        }

        if (bMoneyDisplayChange)
        {
            // Closes the fraction deltaTime of the remaining gap each frame, giving an exponential
            // approach. For example, with fMoney 500, the shown balance 0 and deltaTime 0.02, diff
            // is 10 and the display moves to 10.
            float diff = (fMoney - fLagMoney) * Time.deltaTime;

            fLagMoney += diff;

            // Reads as (below by more than 1 and rising) or (above by more than 1 and falling),
            // since && binds tighter than ||. Otherwise the text snaps to the real value and
            // easing stops. While a help pop-up has time frozen, deltaTime is 0, so diff is 0 and
            // the display jumps straight to the final balance.
            if (fLagMoney < fMoney - 1 && diff > 0 || fLagMoney > fMoney + 1 && diff < 0)
            {
                GameObject.FindGameObjectWithTag("Money").GetComponent<Text>().text = "£" + fLagMoney.ToString("f0") + "k";
            }
            else
            {
                GameObject.FindGameObjectWithTag("Money").GetComponent<Text>().text = "£" + fMoney.ToString("f0") + "k";
                bMoneyDisplayChange = false;
            }
            
        }
    }

    //Begin the regular income coroutine
    public void StartRegularIncome()
    {
        // Each call starts a separate income loop, so calling it twice doubles the income.
        StartCoroutine(RegularIncome());
    }

    //Interval payment coroutine
    IEnumerator RegularIncome()
    {
        // Adds 100 every 10 s of scaled time for as long as this object runs coroutines. It pauses
        // while a help pop-up freezes time.
        while (true)
        {
            yield return new WaitForSeconds(10f);
            ChangeMoney(100);
        }
    }

    //refund for all rockets/attachments
    public void FullRefund()
    {
        // Refunds the selected rocket's price from RocketPrice by ID, plus the attachment's cost
        // when one is also selected. An attachment is never refunded without a rocket. The
        // selection is cleared and the launch button disabled even when nothing was selected, but
        // the "Refunded" message only appears when money came back.
        if (iSelectedRocketID != -1)
        {
            ChangeMoney(RocketPrice[iSelectedRocketID]);
            gRocketSelect[iSelectedRocketID].GetComponent<BaseRocket>().UpdateText();

            if (iSelectedCustomID != -1)
            {
                ChangeMoney(gRocketCustom[iSelectedCustomID].GetComponent<CustRocket>().fCost);
                gRocketCustom[iSelectedCustomID].GetComponent<CustRocket>().UpdateText();
            }

            AddNotification("Refunded");

        }
        iSelectedRocketID = -1;
        iSelectedCustomID = -1;
        gLaunchButton.GetComponent<Button>().interactable = false;
    }

    //Activated when selecting a rocket button
    public void OnClick(int RocketID)
    {
        //check for custom selection
        if (iSelectedCustomID != -1)
        {
            // Selecting any rocket button first refunds a previously bought attachment, since
            // attachments belong to the old rocket's list.
            ChangeMoney(gRocketCustom[iSelectedCustomID].GetComponent<CustRocket>().fCost);
            AddNotification("Refunded: " + gRocketCustom[iSelectedCustomID].GetComponent<CustRocket>().sName);

            iSelectedCustomID = -1;
        }

        //check rocket selection
        if (iSelectedRocketID != RocketID)
        {
            // Switching to a different rocket charges the new price first and then refunds the old
            // one. For example, holding the Bomber (500) and clicking the Lander (1000) nets -500.
            // The range check skips the refund when nothing was selected (-1).
            gRocketSelect[RocketID].GetComponent<BaseRocket>().Select();
            ChangeMoney(-gRocketSelect[RocketID].GetComponent<BaseRocket>().fCost);

            if (iSelectedRocketID >= 0 && iSelectedRocketID < gRocketSelect.Count)
            {
                gRocketSelect[iSelectedRocketID].GetComponent<BaseRocket>().UpdateText();
                ChangeMoney(gRocketSelect[iSelectedRocketID].GetComponent<BaseRocket>().fCost);
                AddNotification("Refunded: " + gRocketSelect[iSelectedRocketID].GetComponent<BaseRocket>().sRocketName);
            }

            iSelectedRocketID = RocketID;

            // Rebuilds the attachment buttons for the new type before the next step needs them.
            // The Missile (ID 0) goes straight to launch-site selection, while the others open the
            // attachment layer.
            DisplayCustom();

            if (RocketID == 0)
            {
                RocketLaunch();
            }
            else
            {
                RocketCustomizeSideMenu();
            }

        }
        else
        {
            // Clicking the selected rocket again refunds it, removes its attachment buttons and
            // returns to no selection.
            gRocketSelect[RocketID].GetComponent<BaseRocket>().UpdateText();

            ChangeMoney(gRocketSelect[RocketID].GetComponent<BaseRocket>().fCost);
            AddNotification("Refunded: " + gRocketSelect[RocketID].GetComponent<BaseRocket>().sRocketName);
            ClearAttachments();
            iSelectedRocketID = -1;

            gCustomButton.GetComponent<Button>().interactable = false;
            gLaunchButton.GetComponent<Button>().interactable = false;
        }

    }

    //Activated when selecting a custom attachment button
    public void OnClickCustom(int CustomID)
    {
        // Picking a new attachment enables launch, charges its cost, refunds any previous
        // attachment and goes straight to launch-site selection. Picking the same attachment again
        // refunds it and clears the choice.
        if (iSelectedCustomID != CustomID)
        {
            gLaunchButton.GetComponent<Button>().interactable = true;

            gRocketCustom[CustomID].GetComponent<CustRocket>().Select();
            ChangeMoney(-gRocketCustom[CustomID].GetComponent<CustRocket>().fCost);

            if (iSelectedCustomID >= 0 && iSelectedCustomID < gRocketCustom.Count)
            {
                gRocketCustom[iSelectedCustomID].GetComponent<CustRocket>().UpdateText();
                ChangeMoney(gRocketCustom[iSelectedCustomID].GetComponent<CustRocket>().fCost);
                AddNotification("Refunded: " + gRocketCustom[iSelectedCustomID].GetComponent<CustRocket>().sName);
            }

            iSelectedCustomID = CustomID;
            RocketLaunch();
        }
        else
        {
            gRocketCustom[CustomID].GetComponent<CustRocket>().UpdateText();
            ChangeMoney(gRocketCustom[CustomID].GetComponent<CustRocket>().fCost);
            AddNotification("Refunded: " + gRocketCustom[CustomID].GetComponent<CustRocket>().sName);

            iSelectedCustomID = -1;

            // A rocket other than type 0 cannot launch without an attachment once one is deselected.
            if (gRocketSelect[iSelectedRocketID].GetComponent<BaseRocket>().iType != 0)
            {
                gLaunchButton.GetComponent<Button>().interactable = false;
            }

        }
    }

    //Activated when selecting an upgrade button
    public bool AllowUpgrade(GameObject paramSender)
    {
        // Spends one point and raises one stat level, but only with at least one point, a sender
        // level of 9 or less and an iType of 0, 1 or 2. iTypeSub indexes the matching array, which
        // has three entries for contact and two for the others. An unknown iType returns false
        // with no message and no point spent.
        if (iUpgradePoints > 0)
        {
            if (paramSender.GetComponent<UpgradeRocket>().GetLevel() <= 9)
            {
                if (paramSender.GetComponent<UpgradeRocket>().iType == 0)
                {
                    iUpgradePoints--;
                    iContactUpgrades[paramSender.GetComponent<UpgradeRocket>().iTypeSub]++;

                    return true;
                }
                else if (paramSender.GetComponent<UpgradeRocket>().iType == 1)
                {
                    iUpgradePoints--;
                    iCarrierUpgrades[paramSender.GetComponent<UpgradeRocket>().iTypeSub]++;
                    return true;
                }
                else if (paramSender.GetComponent<UpgradeRocket>().iType == 2)
                {
                    iUpgradePoints--;
                    iLanderUpgrades[paramSender.GetComponent<UpgradeRocket>().iTypeSub]++;
                    return true;
                }
            }
            else
            {
                AddNotification("Max upgrades reached for - " + paramSender.GetComponent<UpgradeRocket>().sName);
                return false;
            }

        }
        else
        {
            AddNotification("No Upgrade Points Available");
        }
        return false;
    }

    //send the command to end for all teams (win game)
    [Server]
    public void End(int id)
    {
        // Sends TargetEnd to every connection by index. The connection whose index equals id gets
        // Win = false and every other gets true.
        for (int i = 0; i < NetManager.connections.Count; i++)
        {
            TargetEnd(NetManager.connections[i], i != id);
        }
    }

    //end on all connections
    [TargetRpc]
    public void TargetEnd(NetworkConnection conn, bool Win)
    {
        // Runs on the targeted client only and hands the result to Menu.End.
        Camera.main.GetComponent<Menu>().End(Win);

    }

    /// <summary>
    /// Server-only. It tells all clients through RpcPlayerLeft to end the match with the "Opponent
    /// Left" message.
    /// </summary>
    [Server]
    public void PlayerLeft()
    {
        RpcPlayerLeft();
    }

    [ClientRpc]
    public void RpcPlayerLeft()
    {
        Camera.main.GetComponent<Menu>().InterruptEnding("Opponent Left", false);
    }

    //Toggle the base builder (change layout)
    public void ToggleBaseBuilder(int state)
    {
        // States used in this class: 0 while the rocket menu is open, 1 in the normal layout, 2
        // while the base builder is active.
        aAnimateBaseBuilding.SetInteger("iState", state);
    }

    //Opens the Side Menu (this is the main component for side menu functionality)
    public void OpenCloseSideMenu()
    {
        // Cycles the menu layer: 0 opens to 2 (the rocket list, with affordability refreshed), 2
        // goes to 1, and 1 goes back to 0, which also restores the normal layout and the upgrade
        // banner. At layer 3 only the team label is refreshed.
        string sTeamName = "Team " + TeamManager.sName;
        gTeamText.GetComponent<Text>().text = sTeamName;

        if (iSideMenuLayer == 1)
        {
            // CameraManager.bPressed is set while the menu is open and cleared when it closes,
            // following the same pattern in every open and close path here.
            CameraManager.bPressed = false;
            DisplayUpgradeNotif(true);

            iSideMenuLayer = 0;
            aAnimate.SetInteger("iSideMenuLayer", 0);
            aAnimate2.SetInteger("iState", 1);

            ToggleBaseBuilder(1);

        }
        else if (iSideMenuLayer == 0)
        {
            CameraManager.bPressed = true;
            DisplayUpgradeNotif(false);

            aAnimate2.SetInteger("iState", 2);
            
            ToggleBaseBuilder(0);


            iSideMenuLayer = 2;
            EnableOnlyAfford(true);
            aAnimate.SetInteger("iSideMenuLayer", 2);
        }
        else if (iSideMenuLayer == 2)
        {
            iSideMenuLayer = 1;
            aAnimate.SetInteger("iSideMenuLayer", 1);
        }

        
    }

    //Select rocket to open the side menu (animation) + enable case sensitive rockets in menu
    public void RocketSelectSideMenu()
    {
        // From layer 0 it opens the rocket list, the same way OpenCloseSideMenu does, and also
        // hides the other side menu and queues help id 9. From any other layer it closes to 0 and
        // refunds everything bought so far.
        if (iSideMenuLayer == 0)
        {
            CameraManager.bPressed = true;
            DisplayUpgradeNotif(false);
            
            aAnimate2.SetInteger("iState", 2);
            
            ToggleBaseBuilder(0);

            iSideMenuLayer = 2;
            EnableOnlyAfford(true);
            aAnimate.SetInteger("iSideMenuLayer", 2);

            Camera.main.GetComponent<Menu>().SideMenuHide(true);

            AddHelpNotification(9, "There are 3 rocket classes: Missile, Bomber and Lander");
        }
        else
        {
            CameraManager.bPressed = false;
            DisplayUpgradeNotif(true);
            iSideMenuLayer = 0;
            aAnimate.SetInteger("iSideMenuLayer", 0);
            aAnimate2.SetInteger("iState", 1);
            
            ToggleBaseBuilder(1);

            Camera.main.GetComponent<Menu>().SideMenuHide(false);

            FullRefund();
        }
    }

    //Enable only affordable Rockets that are available to buy + add on/off functionality
    static void EnableOnlyAfford(bool Toggle)
    {
        // Static so that ChangeMoney can call it. When Toggle is true, each rocket button is
        // enabled exactly when its cost is at most fMoney; a 500 cost with 500 in hand stays
        // enabled. When Toggle is false, every button is enabled. Children without a BaseRocket
        // are ignored.
        GameObject Content = GameObject.FindGameObjectWithTag("RocketContent");

        if (Toggle)
        {
            for (int i = 0; i < Content.transform.childCount; i++)
            {
                if (Content.transform.GetChild(i).GetComponent<BaseRocket>() != null)
                {
                    if (Content.transform.GetChild(i).GetComponent<BaseRocket>().fCost > fMoney)
                    {
                        Content.transform.GetChild(i).GetComponent<BaseRocket>().EnableOn(false);
                    }
                    else
                    {
                        Content.transform.GetChild(i).GetComponent<BaseRocket>().EnableOn(true);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Content.transform.childCount; i++)
            {
                if (Content.transform.GetChild(i).GetComponent<BaseRocket>() != null)
                {
                    Content.transform.GetChild(i).GetComponent<BaseRocket>().EnableOn(true);
                }
            }
        }
    }

    //Enable only affordable custom attachments that are available to buy + add on/off functionality
    static void EnableOnlyAffordCust(bool Toggle)
    {
        // Same rule as EnableOnlyAfford, applied to the attachment buttons under the
        // "RocketCustomContent" tag.
        GameObject Content = GameObject.FindGameObjectWithTag("RocketCustomContent");

        if (Toggle)
        {
            for (int i = 0; i < Content.transform.childCount; i++)
            {
                if (Content.transform.GetChild(i).GetComponent<CustRocket>() != null)
                {
                    if (Content.transform.GetChild(i).GetComponent<CustRocket>().fCost > fMoney)
                    {
                        Content.transform.GetChild(i).GetComponent<CustRocket>().EnableOn(false);
                    }
                    else
                    {
                        Content.transform.GetChild(i).GetComponent<CustRocket>().EnableOn(true);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Content.transform.childCount; i++)
            {
                if (Content.transform.GetChild(i).GetComponent<CustRocket>() != null)
                {
                    Content.transform.GetChild(i).GetComponent<CustRocket>().EnableOn(true);
                }
            }
        }
    }

    //Custom attachment menu
    public void RocketCustomizeSideMenu()
    {

        // OnClick calls this right after DisplayCustom, normally at layer 2, so the attachment
        // layer 3 opens with its rotations running and only affordable attachments enabled. From
        // any other layer it closes to 0 and refunds everything.
        if (iSideMenuLayer == 2)
        {
            StartShowcaseRotate();
            iSideMenuLayer = 3;

            // Gives the Component to disable buttons because of cost
            EnableOnlyAffordCust(true);

            aAnimate.SetInteger("iSideMenuLayer", 3);
        }
        else
        {
            StopShowcaseRotate();
            iSideMenuLayer = 0;

            aAnimate.SetInteger("iSideMenuLayer", 0);

            Camera.main.GetComponent<Menu>().SideMenuHide(false);

            ToggleBaseBuilder(1);
            FullRefund();
        }
    }

    //Contact Rocket - tell the RocketItem which rocket variation should be spawned at the launch site
    public void RocketLaunch()
    {
        // Enters launch-site selection: flags spawn selection in TeamManager, highlights the
        // current turn team's bases and hides the side menu. Coming from layer 2 or 3, it also
        // collapses the menu to 0.
        TeamManager.bSpawnSelect = true;

        AddNotification("Select Launch Site");
        DisplayBaseOptions(true, TeamManager.TurnID);

        Camera.main.GetComponent<Menu>().SideMenuHide(true);
        
        if (iSideMenuLayer == 2 || iSideMenuLayer == 3)
        {
            CameraManager.bPressed = false;
            DisplayUpgradeNotif(true);

            iSideMenuLayer = 0;
            aAnimate.SetInteger("iSideMenuLayer", 0);
            aAnimate2.SetInteger("iState", 1);

            
            ToggleBaseBuilder(0);

            // All three rocket IDs queue the same help id 1, so the hint appears only once,
            // whichever rocket is launched first. An ID of -1 queues nothing.
            if (iSelectedRocketID == 0)
            {
                AddHelpNotification(1, "Select a base to launch (with a green glow).");
            }
            else if (iSelectedRocketID == 1)
            {
                AddHelpNotification(1, "Select a base to launch (with a green glow).");
            }
            else if (iSelectedRocketID == 2)
            {
                AddHelpNotification(1, "Select a base to launch (with a green glow).");
            }
        }
    }

    //Message proxy for toggling the display base options
    public void DisplayBaseOptions(bool Toggle, int id)
    {
        // Shows or hides the cross (cancel) control and forwards the request to the local Player.
        aAnimateCross.SetBool("bState", Toggle);
        MyPlayer.displayBaseOptions(Toggle, id);
    }

    [TargetRpc]
    public void TargetSetGHit(NetworkConnection conn, GameObject obj)
    {
        Camera.main.GetComponent<CameraManager>().gHit = obj;
    }

    /// <summary>
    /// Server-only. It sends one TargetSelectViewOn per base of team teamID, addressed to the
    /// connection at the same index, so team index and connection index must match. It does nothing
    /// when the team's Bases list is null. The two branches differ only in the toggle value sent.
    /// </summary>
    [Server]
    public void ServerDisplayBaseOptions(bool Toggle, int teamID)
    {
        if (Toggle)
        {
            if (TeamManager.Teams[teamID].Bases != null)
            {
                for (int i = 0; i < TeamManager.Teams[teamID].Bases.Count; i++)
                {
                    TargetSelectViewOn(NetManager.connections[teamID], TeamManager.Teams[teamID].Bases[i].BaseObj, true);
                }
            }
        }
        else
        {
            if (TeamManager.Teams[teamID].Bases != null)
            {
                for (int i = 0; i < TeamManager.Teams[teamID].Bases.Count; i++)
                {
                    TargetSelectViewOn(NetManager.connections[teamID], TeamManager.Teams[teamID].Bases[i].BaseObj, false);
                }
            }

        }
    }

    //Called on the client this time
    [TargetRpc]
    public void TargetSelectViewOn(NetworkConnection conn, GameObject obj, bool toggle)
    {
        // Drives the bState flag of the first Animator under the base object, on the targeted
        // client only.
        obj.GetComponentInChildren<Animator>().SetBool("bState", toggle);
    }

    //Close (Cross) the spawn mode - back to customize layer
    public void CrossClick()
    {
        // Cancels launch-site selection: clears the highlights and cross control, returns the menu
        // to layer 0 with the normal layout and refunds the rocket and attachment.
        TeamManager.bSpawnSelect = false;

        DisplayBaseOptions(false, TeamManager.TurnID);

        Camera.main.GetComponent<Menu>().SideMenuHide(false);

        aAnimateCross.SetBool("bState", false);
        CameraManager.bPressed = false;
        DisplayUpgradeNotif(true);

        iSideMenuLayer = 0;
        aAnimate.SetInteger("iSideMenuLayer", 0);
        aAnimate2.SetInteger("iState", 1);

        ToggleBaseBuilder(1);

        FullRefund();
    }

    //Launch the rocket with all the currently selected upgrades
    [Server]
    public void LaunchRocket(GameObject LaunchSite, int[] pos, int id, int rocketType, int attachType, int[] iContactUpgrades, int[] iCarrierUpgrades, int[] iLanderUpgrades)
    {
        // Server-only launch for team id from the base at pos[0] (team) and pos[1] (base index).
        // It spawns the prefab for rocketType, gives the owner's connection authority and records
        // the rocket with its team. It then sends the upgraded stats to all clients and focuses
        // the owner's camera. For any other rocketType nothing is spawned, but the owner's menu is
        // still reset.
        int iNewRocketType = rocketType;

        int iSelectedAttachment = attachType;

        GameObject obj = null;

        if (iNewRocketType == 0)
        {
            // The x rotation is 630 minus the base angle. For example, a base angle of 90 gives
            // 540, which is the same orientation as 180.
            obj = Instantiate(ContactRocket, LaunchSite.transform.position, Quaternion.Euler((630 - TeamManager.Teams[pos[0]].Bases[pos[1]].BaseAngle), 90, 0));
            NetworkServer.Spawn(obj);

            obj.GetComponent<NetworkIdentity>().AssignClientAuthority(NetManager.connections[id]);

            TeamManager.Teams[id].Rockets.Add(obj);

            obj.GetComponent<MissileDetection>().ParentTeam = TeamManager.Teams[id];
            
            // The upgrade arrays here are the method parameters, which shadow the fields of the
            // same names, so the caller's levels apply. Each stat becomes base + base/10 × level.
            // For example, health 100 at level 2 becomes 100 + 10 × 2 = 120.
            RpcOnContactCreation(obj, obj.GetComponent<ForceController>().fThrust + ((obj.GetComponent<ForceController>().fThrust / 10) * iContactUpgrades[0]), obj.GetComponent<MissileDetection>().fHealth + ((obj.GetComponent<MissileDetection>().fHealth / 10) * iContactUpgrades[1]),
                obj.GetComponent<MissileDetection>().fDamage + ((obj.GetComponent<MissileDetection>().fDamage / 10) * iContactUpgrades[2]), TeamManager.Teams[id].TeamColor, id);
            TargetPullFocus(NetManager.connections[id], true, obj, iNewRocketType);

            AddHelpNotification(4, "Pull the rocket back to launch!", 3, 0);
        }
        else if (iNewRocketType == 1)
        {
            obj = Instantiate(CarrierRocket, LaunchSite.transform.position, Quaternion.Euler((630 - TeamManager.Teams[pos[0]].Bases[pos[1]].BaseAngle), 90, 0));
            NetworkServer.Spawn(obj);

            obj.GetComponent<NetworkIdentity>().AssignClientAuthority(NetManager.connections[id]);

            TeamManager.Teams[id].Rockets.Add(obj);

            obj.GetComponent<MissileDetection>().ParentTeam = TeamManager.Teams[id];

            // attachType is forwarded unchanged and used as a CarrierLoad index on every client,
            // so it must be a valid index there.
            RpcOnCarrierCreation(obj, obj.GetComponent<ForceController>().fThrust + ((obj.GetComponent<ForceController>().fThrust / 10) * iCarrierUpgrades[0]), obj.GetComponent<MissileDetection>().fHealth + ((obj.GetComponent<MissileDetection>().fHealth / 10) * iCarrierUpgrades[1]), TeamManager.Teams[id].TeamColor, id, iSelectedAttachment);
            TargetPullFocus(NetManager.connections[id], true, obj, iNewRocketType);

            AddHelpNotification(2, "Pull the rocket back to launch!\nThe rocket will then deploy the cargo at the peak height", 3, 1);
        }
        else if (iNewRocketType == 2)
        {
            obj = Instantiate(LanderRocket, LaunchSite.transform.position, Quaternion.Euler((630 - TeamManager.Teams[pos[0]].Bases[pos[1]].BaseAngle), 90, 0));
            NetworkServer.Spawn(obj);

            obj.GetComponent<NetworkIdentity>().AssignClientAuthority(NetManager.connections[id]);

            RpcOnLanderCreation(obj, obj.GetComponent<ForceController>().fThrust + ((obj.GetComponent<ForceController>().fThrust / 10) * iLanderUpgrades[0]), obj.GetComponent<MissileDetection>().fHealth + ((obj.GetComponent<MissileDetection>().fHealth / 10) * iLanderUpgrades[1]), TeamManager.Teams[id].TeamColor, id);
            TeamManager.Teams[id].Rockets.Add(obj);
            
            obj.GetComponent<MissileDetection>().ParentTeam = TeamManager.Teams[id];
            TargetPullFocus(NetManager.connections[id], true, obj, iNewRocketType);

            // The lander's cargo is set only when an attachment was chosen; otherwise the prefab's
            // value stays.
            if (iSelectedAttachment > -1)
            {
                obj.GetComponent<BaseCreator>().iChosenCargo = iSelectedAttachment;
            }

            AddHelpNotification(5, "Pull the rocket back to launch!\nThe rocket will begin to land after the peak height", 3, 2);
        }

        // Runs on the owner's client and clears its selection without a refund, since the rocket
        // has been paid for and launched.
        TargetResetSideMenu(NetManager.connections[id], id);
    }

    //Handles the Switch between Missile and Landers ability to destroy a weakened moon
    //  -- The switch is turned off for 10 secs after the Lander destroys a moon
    public void StartDelayedMoon()
    {
        // Turns the moon colliders off on all clients for 10 s, then back on.
        StartCoroutine(DelayedMoon());
    }

    //Coroutine for the Lander to turn off Moon Switch
    IEnumerator DelayedMoon()
    {
        // The 10 s wait uses scaled time, so a help-pop-up freeze extends it.
        RpcToggleMoonCollider(false);
        yield return new WaitForSeconds(10f);
        RpcToggleMoonCollider(true);
    }

    /// <summary>
    /// Only objects named "Moon(Clone)", which is the name Unity gives instantiated copies of a
    /// prefab, are switched. Other "Moon"-tagged objects keep their colliders.
    /// </summary>
    [ClientRpc]
    public void RpcToggleMoonCollider(bool toggle)
    {
        GameObject[] gMoons = GameObject.FindGameObjectsWithTag("Moon");
        for (int i = 0; i < gMoons.Length; i++)
        {
            if (gMoons[i].name == "Moon(Clone)")
            {
                gMoons[i].GetComponent<SphereCollider>().enabled = toggle;
            }
        }
    }

    //Spawning the AI and Player base locations
    public void SpawnBaseLander(int teamID, Vector3 spawnPos, float rotation)
    {
        // Spawns a team's starting lander at spawnPos using the same rotation formula as
        // LaunchRocket. Stats use this instance's iLanderUpgrades field rather than passed-in
        // levels. Team IDs below the connection count are players: their connection gets authority
        // and stabilizes the lander on its client. Higher IDs are AI teams, stabilized here.
        GameObject obj = Instantiate(LanderRocket, spawnPos, Quaternion.Euler((630 - rotation), 90, 0));
        NetworkServer.Spawn(obj);

        RpcOnLanderCreation(obj, obj.GetComponent<ForceController>().fThrust + ((obj.GetComponent<ForceController>().fThrust / 10) * iLanderUpgrades[0]), obj.GetComponent<MissileDetection>().fHealth + ((obj.GetComponent<MissileDetection>().fHealth / 10) * iLanderUpgrades[1]), TeamManager.Teams[teamID].TeamColor, teamID);
        TeamManager.Teams[teamID].Rockets.Add(obj);
        obj.GetComponent<MissileDetection>().ParentTeam = TeamManager.Teams[teamID];
        
        obj.GetComponent<BaseCreator>().iChosenCargo = 1; //tracker

        if (teamID < NetManager.connections.Count)
        {
            obj.GetComponent<NetworkIdentity>().AssignClientAuthority(NetManager.connections[teamID]);
            //Player
            TargetStabilize(NetManager.connections[teamID], obj);
        }
        else
        {
            //AI
            obj.GetComponent<Stabilizer>().StartStabilize();
        }

        // Marks the lander on every client as having left its origin; the last line then reports
        // it to the local player with false.
        RpcLeaveTheNest(obj);

        MyPlayer.ReadyToDie(obj, false);
    }

    [TargetRpc]
    public void TargetStabilize(NetworkConnection conn, GameObject obj)
    {
        // Stabilization runs on the client that owns the lander.
        obj.GetComponent<Stabilizer>().StartStabilize();
    }

    [ClientRpc]
    public void RpcLeaveTheNest(GameObject obj)
    {
        obj.GetComponent<Forces>().bLeftTheNest = true;
    }

    //create a fuel bar
    [TargetRpc]
    public void TargetCreateFuelBar(NetworkConnection conn, Vector3 launchPos, Vector3 rotation, GameObject parent, Vector3 translation)
    {
        // The bar is placed at launchPos with the given Euler rotation and parented under parent.
        // The parent assignment keeps the world position, and Translate then moves it by
        // translation in its own local axes.
        GameObject obj = Instantiate(FuelIndicator, launchPos, Quaternion.Euler(rotation));
        obj.transform.parent = parent.transform;
        obj.transform.Translate(translation);
    }

    //Resets the Side Menu - Contact, ALS, Disable Launch Button etc...
    [TargetRpc]
    public void TargetResetSideMenu(NetworkConnection conn, int id)
    {
        // Runs on the launching client. It reads gRocketSelect[iSelectedRocketID] before clearing
        // it, so a rocket must still be selected on this client; -1 would throw. It then removes
        // the attachment buttons and disables both buttons.
        DisplayBaseOptions(false, id);

        gRocketSelect[iSelectedRocketID].GetComponent<BaseRocket>().UpdateText();

        iSelectedRocketID = -1;
        iSelectedCustomID = -1;

        ClearAttachments();

        gLaunchButton.GetComponent<Button>().interactable = false;
        gCustomButton.GetComponent<Button>().interactable = false;
    }

    [TargetRpc]
    public void TargetFocus(NetworkConnection conn, bool toggle, GameObject rocket, int type)
    {
        // Camera focus on the given rocket, run on one client.
        Camera.main.GetComponent<CameraManager>().Focus(toggle, rocket, type);
    }

    [TargetRpc]
    public void TargetPullFocus(NetworkConnection conn, bool toggle, GameObject rocket, int type)
    {
        // Pull-back camera focus used right after a launch, so only the owner's camera follows the
        // new rocket.
        Camera.main.GetComponent<CameraManager>().FocusPullBack(toggle, rocket, type);
    }

    //rocket creation methods on ALL clients
    [ClientRpc]
    public void RpcOnContactCreation(GameObject rocket, float thrust, float health, float damage, Color col, int id)
    {
        // Runs on every client, so all copies get the same tint and the stats the server computed.
        // The rocket is pushed 5 units along its local z before the values are applied.
        rocket.gameObject.transform.Translate(0, 0, 5);
        rocket.GetComponentInChildren<SpriteRenderer>().material.color = col;

        rocket.GetComponent<ForceController>().fThrust = thrust;

        rocket.GetComponent<MissileDetection>().fHealth = health;
        rocket.GetComponent<MissileDetection>().fDamage = damage;

        rocket.GetComponent<MissileDetection>().TeamID = id;
    }

    [ClientRpc]
    public void RpcOnCarrierCreation(GameObject rocket, float thrust, float health, Color col, int id, int attachType)
    {
        // Carrier setup pushes 7 units along local z and picks the bomb prefab from CarrierLoad by
        // attachType.
        rocket.gameObject.transform.Translate(0, 0, 7);
        rocket.GetComponentInChildren<SpriteRenderer>().material.color = col;

        rocket.GetComponent<ForceController>().fThrust = thrust;

        rocket.GetComponent<MissileDetection>().fHealth = health;

        rocket.GetComponent<BomberTrigger>().gBomb = CarrierLoad[attachType];
        rocket.GetComponent<MissileDetection>().TeamID = id;
    }

    [ClientRpc]
    public void RpcOnLanderCreation(GameObject rocket, float thrust, float health, Color col, int id)
    {
        // Lander setup pushes 7 units along local z and stores the team ID on both BaseCreator and
        // MissileDetection.
        rocket.gameObject.transform.Translate(0, 0, 7);

        rocket.GetComponent<BaseCreator>().TeamID = id;

        rocket.GetComponentInChildren<SpriteRenderer>().material.color = col;

        rocket.GetComponent<ForceController>().fThrust = thrust;
        rocket.GetComponent<MissileDetection>().fHealth = health;

        rocket.GetComponent<MissileDetection>().TeamID = id;
    }

    //Display the custom attachments based on the selected rocket type
    void DisplayCustom()
    {
        // Destroys the old attachment buttons and builds the list for the selected rocket's type.
        // The Missile gets none and can launch at once, while the Bomber and Lander get five each.
        // iY starts at -360 and rises 85 before each button, giving -275, -190, -105, -20 and 65.
        ClearAttachments();

        gRocketCustom = new List<GameObject>(); // clear after each selection

        int iNewRocketType = gRocketSelect[iSelectedRocketID].GetComponent<BaseRocket>().iType;
        int id = 0;
        float iY = -360;
        float iX = 0;

        if (iNewRocketType == 0)
        {
            gLaunchButton.GetComponent<Button>().interactable = true;
        }
        else if (iNewRocketType == 1)
        {
            iY += 85;
            //Bomb
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][0]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Bomb");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(0);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            // ReqLevel for Bomber attachments runs 1, 2, 3, 3, 4 in list order.
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 1;
            gRocketCustom[id].GetComponent<Image>().sprite = carrierAttachmentSprites[id];
            id++;
            iY += 85;
            //Nuclear Bomb
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][1]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Nuclear Bomb");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(1);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 2;
            gRocketCustom[id].GetComponent<Image>().sprite = carrierAttachmentSprites[id];
            id++;
            iY += 85;
            //Blackhole
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][2]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Blackhole");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(2);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 3;
            gRocketCustom[id].GetComponent<Image>().sprite = carrierAttachmentSprites[id];
            id++;
            iY += 85;
            //Cluster
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][3]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Cluster");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(3);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 3;
            gRocketCustom[id].GetComponent<Image>().sprite = carrierAttachmentSprites[id];
            id++;
            iY += 85;
            //Laser
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][4]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Laser");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(4);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 4;
            gRocketCustom[id].GetComponent<Image>().sprite = carrierAttachmentSprites[id];
        }
        else if (iNewRocketType == 2)
        {
            // For the Lander, list order is Turret, Money, Base, Tracker Turret, Force field. At
            // positions 1 and 2 the list position and the attachment type differ: the sprite
            // follows the position, while the price and SetType follow the type.
            iY += 85;
            //Turret
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][0]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Turret");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(0);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 1;
            gRocketCustom[id].GetComponent<Image>().sprite = landerAttachmentSprites[id];
            id++;
            iY += 85;
            //Money
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][2]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Money");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(2);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 1;
            gRocketCustom[id].GetComponent<Image>().sprite = landerAttachmentSprites[id];
            id++;
            iY += 85;
            //Base
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][1]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Base");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(1);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 1;
            gRocketCustom[id].GetComponent<Image>().sprite = landerAttachmentSprites[id];
            id++;
            iY += 85;
            //Tracker Turret
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][3]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Tracker Turret");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(3);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 2;
            gRocketCustom[id].GetComponent<Image>().sprite = landerAttachmentSprites[id];
            id++;
            iY += 85;
            //Force Field
            gRocketCustom.Add(Instantiate(gCustomItem, Vector3.zero, Quaternion.identity));
            gRocketCustom[id].GetComponent<CustRocket>().SetCost(RocketUpgradePrice[iNewRocketType][4]);
            gRocketCustom[id].GetComponent<CustRocket>().UpdateName("Force field");
            gRocketCustom[id].GetComponent<CustRocket>().SetType(4);
            gRocketCustom[id].GetComponent<CustRocket>().gCreator = gameObject;
            gRocketCustom[id].GetComponent<CustRocket>().SetRocketID(id);
            gRocketCustom[id].GetComponent<CustRocket>().Display(gRocketItem, iX, iY);
            gRocketCustom[id].GetComponent<CustRocket>().ReqLevel = 3;
            gRocketCustom[id].GetComponent<Image>().sprite = landerAttachmentSprites[id];
        }
    }

    /// <summary>
    /// Destroys each attachment button, back to front. The list keeps its now-destroyed entries,
    /// and DisplayCustom assigns a new list right after its call here.
    /// </summary>
    void ClearAttachments()
    {
        if (gRocketCustom != null)
        {
            for (int i = gRocketCustom.Count - 1; i > -1; i--)
            {
                Destroy(gRocketCustom[i]);
            }
        }
    }

    //Start the show-case rocket rotations
    void StartShowcaseRotate()
    {
        // Every object tagged "ShowCaseRocket" must have a ShowcaseRotate component, or this loop
        // throws.
        GameObject[] gObjects = GameObject.FindGameObjectsWithTag("ShowCaseRocket");

        for (int i = 0; i <= gObjects.Length - 1; i++)
        {
            gObjects[i].GetComponent<ShowcaseRotate>().bRotate = true;
        }
    }

    //Stop the show-case rocket rotations
    void StopShowcaseRotate()
    {
        GameObject[] gObjects = GameObject.FindGameObjectsWithTag("ShowCaseRocket");

        for (int i = 0; i <= gObjects.Length - 1; i++)
        {
            gObjects[i].GetComponent<ShowcaseRotate>().bRotate = false;
        }
    }

    //Displays the upgrade notification if there are any upgrade points to use
    public void DisplayUpgradeNotif(bool bOn)
    {
        // The banner shows only when asked and at least one point exists, with singular or plural
        // wording; for example, 1 gives "1 Upgrade point available". In every other case it is
        // hidden.
        if (bOn && iUpgradePoints > 0)
        {
            if (iUpgradePoints == 1)
            {
                gUpgradeNotif.GetComponent<Text>().text = iUpgradePoints + " Upgrade point available";
            }
            else
            {
                gUpgradeNotif.GetComponent<Text>().text = iUpgradePoints + " Upgrade points available";
            }
            
            aUpgradeNotif.GetComponent<Animator>().SetBool("bUpgradeNotifOn", true);
        }
        else
        {
            aUpgradeNotif.GetComponent<Animator>().SetBool("bUpgradeNotifOn", false);
        }
    }

    //client start notification
    [TargetRpc]
    public void TargetAddNotification(NetworkConnection conn, string text)
    {
        // Lets the server put a text notification on one client's screen.
        AddNotification(text);
    }
    
    //Adding a notification! :)
    public void AddNotification(string sText)
    {
        //check for a full notification queue
        if (qNotifications.Count > 5)
        {
            // Once six are queued, the oldest goes first, so no more than six are ever on screen.
            RemoveNotification();
        }


        // Restarts Update's removal countdown. fCountdown is not reset here, so the first removal
        // can come less than 2 s after this add.
        bEmptyOn = true;

        //add button
        qNotifications.Enqueue(Instantiate(gNotificationTemplate, Vector3.zero, Quaternion.identity));
        // ToArray lists the queue front to back, so the last element is the notification just
        // enqueued.
        qNotifications.ToArray()[qNotifications.Count - 1].GetComponent<Text>().text = sText;
        qNotifications.ToArray()[qNotifications.Count - 1].transform.parent = GameObject.FindGameObjectWithTag("MainCanvas").transform;
        qNotifications.ToArray()[qNotifications.Count - 1].GetComponent<RectTransform>().localPosition = new Vector3(0, yPlace, 0);

        //Set the size for the notification
        qNotifications.ToArray()[qNotifications.Count - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(-600, 70);

        // Assigning transform.parent keeps the world transform, which changes the local scale
        // under a scaled canvas; setting it back to 1 undoes that.
        qNotifications.ToArray()[qNotifications.Count - 1].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        // Entries stack upward 50 units apart. For example, the first goes at -150, the second at
        // -100 and the third at -50.
        yPlace += 50;
    }

  
    //removal of notification
    void RemoveNotification()
    {
        // Moves every entry down 50, including the front one about to be destroyed, then destroys
        // and dequeues the front. yPlace falls by 50 so the next add fills the freed top slot. For
        // example, entries at -150 and -100 become one entry at -150, and yPlace goes back to
        // -100.
        if (qNotifications.Count != 0)
        {
            yPlace -= 50;
            for (int i = 0; i <= qNotifications.Count - 1; i++)
            {
                qNotifications.ToArray()[i].GetComponent<RectTransform>().localPosition = new Vector3(0, qNotifications.ToArray()[i].GetComponent<RectTransform>().localPosition.y - 50, 0);
            }

            Destroy(qNotifications.ToArray()[0].gameObject);
            qNotifications.Dequeue();
        }
        else
        {
            bEmptyOn = false;
        }

        fCountdown = 2;
    }
    
    //Money management
    public static void ChangeMoney(float fTransaction)
    {
        // Static, so it needs Start to have run first: the queue and gMoneyTemplate must exist. A
        // zero amount counts as a gain and is shown as "+ £0".
        fMoney += fTransaction;
        bMoneyDisplayChange = true;

        qMoneyNotifications.Enqueue(Instantiate(gMoneyTemplate, Vector3.zero, Quaternion.identity));
        
        if (fTransaction >= 0)
        {
            // Gains are labelled "+ £amount" in green; losses in the else branch show the absolute
            // value in red.
            qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].GetComponentInChildren<Text>().text = "+ £" + fTransaction;
            qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].GetComponent<Image>().color = new Color(0.2f, 0.682f, 0.576f);
        }
        else
        {
            qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].GetComponentInChildren<Text>().text = "- £" + (fTransaction * -1);
            qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].GetComponent<Image>().color = new Color(0.729f, 0.317f, 0.317f);
        }

        qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].transform.parent = GameObject.FindGameObjectWithTag("MoneyPanel").transform;
        // Each entry is a 20-unit-high band whose top sits at yMoneyPlace. The first spans -120 to
        // -100, and the next starts 20 lower.
        qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].GetComponent<RectTransform>().offsetMin = new Vector3(400, yMoneyPlace - 20, 0);
        qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].GetComponent<RectTransform>().offsetMax = new Vector3(0, yMoneyPlace, 0);
        qMoneyNotifications.ToArray()[qMoneyNotifications.Count - 1].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        

        yMoneyPlace -= 20;

        // Re-checks affordability for whichever list is open (layer 2 rockets, layer 3
        // attachments) so buttons react immediately to the new balance.
        if (iSideMenuLayer == 2)
        {
            EnableOnlyAfford(true);
        }
        else if (iSideMenuLayer == 3)
        {
            EnableOnlyAffordCust(true);
        }
        
    }
    
    public static void RemoveMoneyNotification(GameObject Notification)
    {
        // Moves every queued entry up 20 and raises yMoneyPlace to match. It then destroys the
        // passed object and dequeues the front. The queue loses its front entry whichever object
        // is passed, so the queue and the screen stay in step only when Notification is the oldest
        // entry.
        yMoneyPlace += 20;
        for (int i = 0; i <= qMoneyNotifications.Count - 1; i++)
        {
            qMoneyNotifications.ToArray()[i].GetComponent<RectTransform>().localPosition = new Vector3(qMoneyNotifications.ToArray()[i].GetComponent<RectTransform>().localPosition.x, qMoneyNotifications.ToArray()[i].GetComponent<RectTransform>().localPosition.y + 20, qMoneyNotifications.ToArray()[i].GetComponent<RectTransform>().localPosition.z);
        }
        
        Destroy(Notification);
        qMoneyNotifications.Dequeue();
    }
    
}
