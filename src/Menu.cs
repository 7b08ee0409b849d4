/*
 * Drives the title screen, menus, lobby matchmaking, game-over screen and graphics settings
 * through one Animator integer, iMenu. That integer is mirrored in a static field, which the
 * coroutines read to decide whether to keep going. Start loads the saved level and team name,
 * applies the saved graphics and starts hosting, and a touch or click then leaves the title. Lobby
 * listing and joining go through NetManager, whose answers coroutines poll for. WaitForPlayer
 * hands over to the match once TeamManager reports a game is ready, and wins lower a saved counter
 * that raises the level when it runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public Animator aAnimate, aAnimate2, aAnimate3, aAnimate4;

    public GameObject gGraphicsDropdown, gFadeOverlay;

	private bool bEnd;
	public Text tGameEndText;
    /// <summary>
    /// Every state change here is written both to this field and to the animator's iMenu parameter.
    /// </summary>
    public static int iMenu;
    public Text[] XPpanel;
    /// <summary>
    /// Static, so they keep their values across SceneManager.LoadScene; PlayerPrefs holds the saved
    /// copies.
    /// </summary>
    private static int iLevel, iGamesToLevelUp;
    public static string sTeamName;
	private bool bNewStart, bStartEnd;
	public GameObject[] gLights;
	private float[] fLightIntensity;
    public Toggle tDynamicLightToggle;
    private SideMenuManager sideMenu;

    private string lobbyname;
    private string password;
    private bool isPassword;
    public Text lobbyInput;
    public InputField passInputField;
    public Toggle toggle;
    private int currentLobbyID;
    public Text textServerName;
    public InputField textPassword;
    public GameObject lobbyList;
    public GameObject lobbyLabel;
    public Text waitPlayerCount;
    public Text waitStatus;
    private NetManager netManager;
    /// <summary>
    /// Found by the NetManager tag on first use and cached; the search runs again whenever the
    /// cached reference is null.
    /// </summary>
    public NetManager NetManager
    {
        get
        {
            if (netManager == null)
            {
                NetManager = GameObject.FindGameObjectWithTag("NetManager").GetComponent<NetManager>();
            }
            return netManager;
        }
        set
        {
            netManager = value;
        }
    }
    private TeamManager teamManager;
    /// <summary>
    /// Stays null while no TeamManager exists under the main camera, and every get retries the
    /// search, which WaitForPlayer relies on while it polls.
    /// </summary>
    public TeamManager TeamManager
    {
        get
        {
            if (teamManager == null)
            {
                teamManager = Camera.main.GetComponentInChildren<TeamManager>();
            }
            return teamManager;
        }
        set
        {
            teamManager = value;
        }
    }

    void Start()
    {
        lobbyname = "default";
        // Android is capped at 30 frames per second and every other platform at 60.
        if (Application.platform == RuntimePlatform.Android)
            Application.targetFrameRate = 30;
        else
            Application.targetFrameRate = 60;

        aAnimate.SetInteger("iMenu", 1);
        iMenu = 1;
        // bStartEnd is still false here, so any change event this raises is ignored by
        // GraphicsChange.
        gGraphicsDropdown.GetComponent<Dropdown>().value = QualitySettings.GetQualityLevel();

        // GetInt returns 0 for a missing key, so a level of 0 means nothing was saved. Only the
        // team name is written here; the level and games counters are stored the first time their
        // setters run.
        if (PlayerPrefs.GetInt("pLevel") == 0)
        {
            PlayerPrefs.SetString("pTeamName", "Alpha");
            bNewStart = true;
            iLevel = 1;
            iGamesToLevelUp = 1;
	        sTeamName = "Alpha";
        }
        else
        {
	        iLevel = PlayerPrefs.GetInt("pLevel");
            iGamesToLevelUp = PlayerPrefs.GetInt("pGamesToLevelUp");
	        sTeamName = PlayerPrefs.GetString("pTeamName");
        }

        XPpanel[0].text = "Team Alpha";
        XPpanel[1].text = "Level " + iLevel;
        // Picks singular or plural: level 2 with 1 game left reads "1 win till Level 3".
        if (iGamesToLevelUp == 1)
            XPpanel[2].text = iGamesToLevelUp + " win till Level " + (iLevel + 1);
        else
            XPpanel[2].text = iGamesToLevelUp + " wins till Level " + (iLevel + 1);

		// Intensities are recorded before LoadGraphics, so ChangeGraphics can restore them after a
		// preset that forced fixed values.
		fLightIntensity = new float[gLights.Length];
		for (int i = 0; i < gLights.Length; i++) {
			fLightIntensity[i] = gLights[i].GetComponent<Light>().intensity;
		}
		LoadGraphics();

		// From here on, GraphicsChange and DynamicLights save user changes.
		bStartEnd = true;

        StartCoroutine(DetectTitleTouch());
        NetManager.Host();
	}

	private IEnumerator DetectTitleTouch()
	{
		// Polls every 0.04 seconds until there is any touch or the left mouse button is held.
		while(Input.touchCount == 0 && !Input.GetMouseButton (0))
			yield return new WaitForSeconds(0.04f);

		RemoveTitle();
	}

    public static int GamesToLevelUp
    {
        get
        {
            return iGamesToLevelUp;
        }
        set
        {
            // Running out of games raises the level and resets the count to the new level. At
            // level 2 with 1 left, a win sets 0, so Level becomes 3 and 3 wins are needed next.
            if (value < 1)
            {
                Level++;
                iGamesToLevelUp = Level;
                PlayerPrefs.SetInt("pGamesToLevelUp", iGamesToLevelUp);
            }
            else
            {
                iGamesToLevelUp = value;
                PlayerPrefs.SetInt("pGamesToLevelUp", iGamesToLevelUp);
            }
        }
    }
    public static int Level
    {
        get
        {
            return iLevel;
        }
        set
        {
            iLevel = value;
            PlayerPrefs.SetInt("pLevel", iLevel);
        }
    }

    public void RemoveTitle()
    {
        aAnimate2.SetBool("bSideMenuArrowHide", true);
        aAnimate3.SetBool("bMoneyDisplayOn", false);
        // Moves from the title state 1 to the menu state 2; the fade overlay is destroyed only if
        // it still exists.
        iMenu = 2;
        aAnimate.SetInteger("iMenu", 2);
        if (gFadeOverlay != null)
        {
            Destroy(gFadeOverlay);
        }
    }

    public void RemoveMenuSinglePlayer()
    {
        iMenu = 0;
        aAnimate.SetInteger("iMenu", 0);
        MoneyShow(true);
        SideMenuHide(false);
        aAnimate4.SetInteger("iState", 1);
        // The side menu may be absent, but CameraManager must be on this object and TeamManager on
        // it or a child for the calls below.
        SideMenuManager sideMenu = Camera.main.GetComponentInChildren<SideMenuManager>();
        if (sideMenu != null)
            sideMenu.ToggleBaseBuilder(1);

        gameObject.GetComponent<CameraManager>().WorldTouch = true;
        gameObject.GetComponent<CameraManager>().StartGame();
        gameObject.GetComponentInChildren<TeamManager>().StartGame();
    }

    /// <summary>
    /// Same steps as RemoveMenuSinglePlayer, except that TeamManager starts a multiplayer game.
    /// </summary>
    public void RemoveMenuMultiplayer()
    {
        iMenu = 0;
        aAnimate.SetInteger("iMenu", 0);
        MoneyShow(true);
        SideMenuHide(false);
        aAnimate4.SetInteger("iState", 1);
        SideMenuManager sideMenu = Camera.main.GetComponentInChildren<SideMenuManager>();
        if (sideMenu != null)
            sideMenu.ToggleBaseBuilder(1);

        gameObject.GetComponent<CameraManager>().WorldTouch = true;
        gameObject.GetComponent<CameraManager>().StartGame();
        gameObject.GetComponentInChildren<TeamManager>().StartMultiplayer();
    }

    public void SideMenuHide(bool toggle)
    {
        aAnimate2.SetBool("bSideMenuArrowHide", toggle);
    }

    public void MoneyShow(bool toggle)
    {
        aAnimate3.SetBool("bMoneyDisplayOn", toggle);
    }

    /// <summary>
    /// Goes from state 2 to 3, and returns to 2 from any other state.
    /// </summary>
    public void OpenCloseSettings()
    {
        if (aAnimate.GetInteger("iMenu") == 2)
        {
            iMenu = 3;
            aAnimate.SetInteger("iMenu", 3);
        }
        else
        {
            iMenu = 2;
            aAnimate.SetInteger("iMenu", 2);
        }
    }

    public void OpenCloseHowTo()
    {
        if (aAnimate.GetInteger("iMenu") == 2)
        {
            iMenu = 4;
            aAnimate.SetInteger("iMenu", 4);
        }
        else
        {
            iMenu = 2;
            aAnimate.SetInteger("iMenu", 2);
        }
    }

    /// <summary>
    /// Entering goes from 2 to 5; leaving stops the matchmaker and returns to 2.
    /// </summary>
    public void OpenCloseMultiplayer()
    {
        if (aAnimate.GetInteger("iMenu") == 2)
        {
            iMenu = 5;
            aAnimate.SetInteger("iMenu", 5);
        }
        else
        {
            NetManager.StopMatchMaker();
            iMenu = 2;
            aAnimate.SetInteger("iMenu", 2);
        }
    }

    /// <summary>
    /// Toggles between states 5 and 6, going back to 5 from anything other than 5.
    /// </summary>
    public void OpenCloseCreateLobby()
    {
        if (aAnimate.GetInteger("iMenu") == 5)
        {
            iMenu = 6;
            aAnimate.SetInteger("iMenu", 6);
        }
        else
        {
            iMenu = 5;
            aAnimate.SetInteger("iMenu", 5);
        }
    }

    private IEnumerator WaitForLobbies()
    {
        // Received is polled every 0.1 seconds, and the list is built only after NetManager
        // reports that it has answered.
        while (!NetManager.Received)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Labels are placed 80 units apart starting at -60, so the first three sit at -60, -140
        // and -220.
        int yPlacement = -60;
        for (int i = 0; i < NetManager.foundMatches.Count; i++)
        {
            // Match names have the form "flag:name", where a flag of "True" marks a password lobby
            // and only the second part is shown. For example, "True:Room" shows "Room" with a
            // password prompt.
            string[] nameParts = NetManager.foundMatches[i].name.Split(':');
            GameObject button = Instantiate(lobbyLabel, lobbyList.transform.position, Quaternion.identity);
            button.GetComponent<LobbyLabel>().Display(nameParts[1], yPlacement, lobbyList.transform, this, i, nameParts[0] == "True");
            yPlacement -= 80;
        }
    }

    public void OnJoinClick(int id, bool pass)
    {
        currentLobbyID = id;
        // Open lobbies are joined at once with an empty password, while password lobbies go to
        // state 9.
        if (pass == false)
        {
            NetManager.JoinLobby("", id);
            OpenWaiting();
        }
        else
        {
            // Restores the grey in case an earlier failure in FailedToConnect tinted the field
            // red.
            textPassword.gameObject.GetComponent<Image>().color = new Color(0.906f, 0.906f, 0.906f);
            string[] nameParts = NetManager.foundMatches[id].name.Split(':');
            textServerName.text = nameParts[1];
            iMenu = 9;
            aAnimate.SetInteger("iMenu", 9);
        }
    }

    public void ClosePasswordEntry()
    {
        iMenu = 7;
        aAnimate.SetInteger("iMenu", 7);
    }

    public void OnEnterPassword()
    {
        // Joins the lobby remembered from OnJoinClick through currentLobbyID, using whatever was
        // typed.
        password = textPassword.text;
        NetManager.JoinLobby(password, currentLobbyID);
    }

    public void OpenCloseJoinLobby()
    {
        if (aAnimate.GetInteger("iMenu") == 5)
        {
            iMenu = 7;
            aAnimate.SetInteger("iMenu", 7);
            NetManager.ListLobbies();
            StartCoroutine(WaitForLobbies());
        }
        else
        {
            iMenu = 5;
            aAnimate.SetInteger("iMenu", 5);
            Debug.Log(lobbyList.transform.childCount);
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop walks the children.
            for (int i = 0; i < lobbyList.transform.childCount; i++) 
            {
                Destroy(lobbyList.transform.GetChild(i).gameObject);
            }
            NetManager.CancelMatchmaking();
        }
    }
    
    public void FailedToConnect()
    {
        // Only state 9 reacts: the password field turns red. Any other state changes nothing.
        if (iMenu == 7)
        {
            
        }
        else if (iMenu == 9)
        {
            textPassword.gameObject.GetComponent<Image>().color = new Color(1f, 0.42f, 0.42f);
        }
    }

    public void WaitingRoom()
    {
        // Started by name so that CancelWaiting can stop it with StopCoroutine using the same
        // string.
        StartCoroutine("WaitForPlayer");
    }

    private IEnumerator WaitForPlayer()
    {
        waitStatus.text = "";

        // Checks once a second for a TeamManager while the player is still in state 8 or 9.
        while (TeamManager == null && (iMenu == 8 || iMenu == 9))
        {
            yield return new WaitForSeconds(1.0f);
        }
        // Left before any team manager came, there is nothing to wait for.
        if (TeamManager == null)
            yield break;
        int dots = 0;
        // Cycles the status through ".", "..", "..." and empty, one step per second, until the
        // game is ready or the state leaves 8.
        while (TeamManager.GameReady == false && iMenu == 8)
        {
            if (dots < 3)
            {
                waitStatus.text = waitStatus.text + ".";
                dots++;
            }
            else
            {
                dots = 0;
                waitStatus.text = "";
            }
            yield return new WaitForSeconds(1.0f);
        }
        waitStatus.text = "Player joined";
        waitPlayerCount.text = "2/2";
        yield return new WaitForSeconds(1.0f);
        // CancelWaiting sets state 5, so the match starts only if the player did not go back.
        if (iMenu != 5)
            RemoveMenuMultiplayer();
    }

    public void OpenCloseFindGame()
    {
        if (aAnimate.GetInteger("iMenu") == 5)
        {
            iMenu = 8;
            aAnimate.SetInteger("iMenu", 8);
            StartCoroutine(FindPlayer());
        }
        else
        {
            iMenu = 5;
            aAnimate.SetInteger("iMenu", 5);
        }
    }

    private IEnumerator FindPlayer()
    {
        NetManager.ListLobbies();
        while (!NetManager.Received)
        {
            yield return new WaitForSeconds(0.1f);
        }
        bool foundGame = false;
        // Takes the first lobby that has fewer than two players, is not private and carries the
        // flag "False". The netManager field is already set here because the NetManager property
        // was read above.
        for (int i = 0; i < NetManager.foundMatches.Count && !foundGame; i++)
        {
            string[] nameParts = NetManager.foundMatches[i].name.Split(':');
            if (NetManager.foundMatches[i].currentSize < 2 && NetManager.foundMatches[i].isPrivate == false && nameParts[0] == "False")
            {
                netManager.JoinLobby("", i);
                foundGame = true;
            }
        }
        if (foundGame == false)
        {
            // With no lobby to join, a new passwordless lobby named Default is opened, and the
            // player waits in it.
            NetManager.CreateLobby("Default", "", 0, true);
        }
        StartCoroutine("WaitForPlayer");
    }

    public void CreateLobby()
    {
        // An empty name skips creating a lobby, but the waiting state still opens. The password is
        // cleared unless the toggle enabled it.
        if (lobbyname != "")
        {
            if (!isPassword)
                password = "";
            NetManager.CreateLobby(lobbyname, password, 0, true);
        }
        OpenWaiting();
    }
    
    public void ChangePassword()
    {
        password = passInputField.text;
    }

    public void ChangeLobbyName()
    {
        lobbyname = lobbyInput.text;
    }

    public void EnablePassword()
    {
        isPassword = toggle.isOn;
        passInputField.interactable = toggle.isOn;
    }

    public void CancelWaiting()
    {
        NetManager.CancelMatchmaking();
        iMenu = 5;
        aAnimate.SetInteger("iMenu", 5);
        StopCoroutine("WaitForPlayer");
    }

    public void OpenWaiting()
    {
        iMenu = 8;
        aAnimate.SetInteger("iMenu", 8);
        WaitingRoom();
    }

    void LoadGraphics()
    {
        // On first run, stores preset 5 with dynamic lights on, and sets a flag so these defaults
        // are written only once.
        if (PlayerPrefs.GetInt("pGraphicsSaved") == 0)
        {
            PlayerPrefs.SetInt("pGraphicsSaved", 1);
            PlayerPrefs.SetInt("pGraphicsPreset", 5);
            PlayerPrefs.SetInt("pDynamicLights", 1);
        }
        // Runs from Start while bStartEnd is false, so setting the dropdown and toggle below does
        // not save anything back.
        ChangeGraphics(PlayerPrefs.GetInt("pGraphicsPreset"));
        gGraphicsDropdown.GetComponent<Dropdown>().value = PlayerPrefs.GetInt("pGraphicsPreset");
        if (PlayerPrefs.GetInt("pDynamicLights") == 0)
        {
            tDynamicLightToggle.isOn = false;
            ToggleLights(false);
        }
        else
        {
            tDynamicLightToggle.isOn = true;
            ToggleLights(true);
        }
    }

    public void GraphicsChange()
    {
        if (bStartEnd)
        {
            ChangeGraphics(gGraphicsDropdown.GetComponent<Dropdown>().value);
            PlayerPrefs.SetInt("pGraphicsPreset", gGraphicsDropdown.GetComponent<Dropdown>().value);
        }
    }

    private void ChangeGraphics(int value)
    {
        // Nothing changes when the level already matches, so the light intensities are left as
        // they are.
        if (QualitySettings.GetQualityLevel() != value)
        {
            QualitySettings.SetQualityLevel(value, true);

            // With no pixel lights, the first three lights get fixed intensities, so gLights needs
            // at least three entries. Otherwise the intensities recorded in Start are put back.
            if (QualitySettings.pixelLightCount == 0)
            {
                gLights[0].GetComponent<Light>().intensity = 20f;
                gLights[1].GetComponent<Light>().intensity = 10f;
                gLights[2].GetComponent<Light>().intensity = 15f;
            }
            else if (fLightIntensity != null)
            {
                for (int i = 0; i < gLights.Length; i++)
                {
                    gLights[i].GetComponent<Light>().intensity = fLightIntensity[i];
                }
            }
        }
    }

    public void DynamicLights()
    {
        if (bStartEnd)
        {
            ToggleLights(tDynamicLightToggle.isOn);
            // Stored as 0 or 1, the same values LoadGraphics reads.
            if (!tDynamicLightToggle.isOn)
                PlayerPrefs.SetInt("pDynamicLights", 0);
            else
                PlayerPrefs.SetInt("pDynamicLights", 1);
        }
    }

    void ToggleLights(bool toggle)
    {
        for (int i = 0; i < gLights.Length; i++)
        {
            gLights[i].SetActive(toggle);
        }
    }

	public void End(bool Win)
	{
        // SetSideMenu and the base builder switch-off run on every call. The text and the level
        // counter change only while bEnd is false.
        SetSideMenu();
        sideMenu.ToggleBaseBuilder(0);
		if (!bEnd)
		{
            bEnd = true;
			if(Win) {
                tGameEndText.text = "You win";
                // A win counts toward the next level through the GamesToLevelUp setter, which also
                // saves it.
                GamesToLevelUp--;
			}
			else
				tGameEndText.text = "Game over";
			aAnimate.SetBool("bEnd", true);
		}
	}

	public void EndClicked()
	{

		// bRestart is set once, and only while the animator is in the EndTextVisible state; the
		// connection is stopped on every click.
		if(aAnimate.GetCurrentAnimatorStateInfo(0).IsName("EndTextVisible") && !aAnimate.GetBool("bRestart"))
			aAnimate.SetBool("bRestart", true);
        GameObject.FindGameObjectWithTag("NetManager").GetComponent<NetManager>().StopConnection();
	}

    public void InterruptEnding(string message, bool awardGame)
    {
        // Shares bEnd with End, so whichever runs first decides the ending; awardGame counts the
        // game as a win.
        if (!bEnd)
        {
            bEnd = true;
            tGameEndText.text = "Game Ended\n"+message;
            if (awardGame)
                GamesToLevelUp--;
            aAnimate.SetBool("bEnd", true);
        }
    }

	public void LoadNewLevel()
	{
		aAnimate.SetBool("bEnd", false);
		// Loads the first scene in the build list.
		SceneManager.LoadScene(0);
	}

    // Side Menu Calls

    public void SetSideMenu()
    {
        // Cached after the first lookup that finds one; every forwarder below needs a
        // SideMenuManager under the main camera.
        if (sideMenu == null)
            sideMenu = Camera.main.GetComponentInChildren<SideMenuManager>();
    }

    public void OpenCloseSideMenu()
    {
        SetSideMenu();
        sideMenu.OpenCloseSideMenu();
    }

    public void RocketSelectSideMenu()
    {
        SetSideMenu();
        sideMenu.RocketSelectSideMenu();
    }

    public void RocketCustomizeSideMenu()
    {
        SetSideMenu();
        sideMenu.RocketCustomizeSideMenu();
    }

    public void RocketLaunch()
    {
        SetSideMenu();
        sideMenu.RocketLaunch();
    }

    public void CrossClick()
    {
        SetSideMenu();
        sideMenu.CrossClick();
    }

    public void RemoveHelpNotification()
    {
        SetSideMenu();
        sideMenu.RemoveHelpNotification();
    }

    public void ActivateBaseBuilder()
    {
        SetSideMenu();
        sideMenu.ActivateBaseBuilder();
    }

    public void DeactivateBaseBuilder()
    {
        SetSideMenu();
        sideMenu.DeactivateBaseBuilder();
    }

    public void AddBlock()
    {
        SetSideMenu();
        sideMenu.AddBlocks();
    }

    public void RemoveBlock()
    {
        SetSideMenu();
        sideMenu.RemoveBlocks();
    }
}
