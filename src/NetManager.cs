/*
 * Extends NetworkManager to run either a local host or a matchmaker lobby for two players. The
 * static isServer, online and connections are shared with other components, such as MoonForce
 * reading isServer, and are reset by each entry point: Host, CreateLobby, ListLobbies, JoinLobby
 * and CancelMatchmaking. Asynchronous matchmaker replies are handed to pollers through the
 * one-shot Received and Success flags, and join or disconnect outcomes are reported to the Menu or
 * SideMenuManager on the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

public class NetManager : NetworkManager
{
    public static bool isServer = false;
    public GameObject controller;

    public GameObject gTeamManager;
    public TeamManager teamManager;

    public NetworkConnection networkConnection;

    private NetworkMatch networkMatch;
    public static List<NetworkConnection> connections;
    public static bool online = false;

    public List<MatchInfoSnapshot> foundMatches;

    private bool received = false;
    private bool success = false;

    /// <summary>
    /// Reading returns true at most once per set: a true read clears the flag, so a poller sees
    /// each result only one time.
    /// </summary>
    public bool Received
    {
        get
        {
            if (received)
            {
                received = false;
                return true;
            }
            return false;
        }
        set
        {
            received = value;
        }
    }
    /// <summary>
    /// Also a one-shot flag, the same way as Received.
    /// </summary>
    public bool Success
    {
        get
        {
            if (success)
            {
                success = false;
                return true;
            }
            return false;
        }

        set
        {
            success = value;
        }
    }

    /// <summary>
    /// Static fields outlive scene loads within a run, so Awake resets them along with adding the
    /// NetworkMatch used for matchmaking.
    /// </summary>
    public void Awake()
    {
        isServer = false;
        networkMatch = gameObject.AddComponent<NetworkMatch>();
        connections = new List<NetworkConnection>();
        online = false;
    }

    /// <summary>
    /// online stays false here, marking a host that is not registered with the matchmaker, unlike
    /// CreateLobby.
    /// </summary>
    public void Host()
    {
        isServer = true;
        connections = new List<NetworkConnection>();
        StartHost();
        online = false;


    }

    /// <summary>
    /// Only server-side connects are recorded; the list is replaced each time hosting, lobby
    /// creation or joining starts.
    /// </summary>
    public override void OnServerConnect(NetworkConnection conn)
    {
        connections.Add(conn);
    }

    public void CreateLobby(string name, string pass, int elo, bool visible)
    {
        connections = new List<NetworkConnection>();
        StopHost();
        isServer = true;

        // The password flag travels in the name: lobby Alpha with a password is listed as
        // True:Alpha, without one as False:Alpha. A null pass is not equal to the empty string, so
        // it also yields True:.
        if (pass != string.Empty)
        {
            name = "True:" + name;
        }
        else
        {
            name = "False:" + name;
        }

        online = true;
        // Match size 2 allows two players and advertise true makes the match listable; elo and
        // visible are not passed on.
        networkMatch.CreateMatch(name, 2, true, pass, string.Empty, string.Empty, 0, 0, OnMatchCreate);
    }

    /// <summary>
    /// Leaves the matchmaker and falls back to a plain local host; Host itself sets isServer, a
    /// fresh connection list and online false.
    /// </summary>
    public void CancelMatchmaking()
    {
        StopHost();
        isServer = true;
        StopMatchMaker();
        Host();
        online = false;
    }

    public void ListLobbies()
    {
        isServer = false;
        StopHost();

        // Requests the first page of up to 20 lobbies; the results arrive in OnListReceived.
        networkMatch.ListMatches(0, 20, string.Empty, false, 0, 0, OnListReceived);
    }

    /// <summary>
    /// Stores the list without checking success, then raises Received so a poller can read
    /// foundMatches once.
    /// </summary>
    public void OnListReceived(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
    {
        foundMatches = matches;

        Received = true;
    }

    /// <summary>
    /// id must index foundMatches from the last ListLobbies reply; a null password is replaced by
    /// the empty string.
    /// </summary>
    public void JoinLobby(string pass, int id)
    {
        isServer = false;
        connections = new List<NetworkConnection>();

        if (pass == null)
        {
            pass = string.Empty;
        }

        // Joins the match the player chose; id indexes foundMatches.
        networkMatch.JoinMatch(foundMatches[id].networkId, pass, string.Empty, string.Empty, 0, 0, OnMatchJoined);

        online = true;
    }

    /// <summary>
    /// On success the access token for the match's network id is registered before StartClient,
    /// then the menu switches to the waiting room; on failure the menu is told the connection
    /// failed.
    /// </summary>
    public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Success = true;
            Utility.SetAccessTokenForNetwork(matchInfo.networkId, matchInfo.accessToken);
            StartClient(matchInfo);
            Camera.main.GetComponent<Menu>().WaitingRoom();
        }
        else
        {
            Debug.Log("Failure");
            Success = false;
            Camera.main.GetComponent<Menu>().FailedToConnect();
        }
    }

    public void StopConnection()
    {
        isServer = false;
        StopHost();
        StopClient();
    }

    /// <summary>
    /// Player objects for the connection are always destroyed; the side menu is told only when the
    /// connection ended with an error.
    /// </summary>
    public override void OnServerDisconnect(NetworkConnection conn)
    {
        NetworkServer.DestroyPlayersForConnection(conn);
        if (conn.lastError != NetworkError.Ok)
        {
            SideMenuManager menu = Camera.main.GetComponentInChildren<SideMenuManager>();
            menu.PlayerLeft();
        }
    }

    /// <summary>
    /// The client always stops; the ending screen is shown only when the disconnect carried an
    /// error.
    /// </summary>
    public override void OnClientDisconnect(NetworkConnection conn)
    {
        StopClient();
        if (conn.lastError != NetworkError.Ok)
        {
            Camera.main.GetComponent<Menu>().InterruptEnding("Disconnected from host", false);
        }
    }
}
