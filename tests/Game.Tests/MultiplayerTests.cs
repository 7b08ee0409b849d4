/*
 * Exercises lobby creation, listing and joining, and the match flow, both through the UI with
 * Play.Do and through NetworkMatch components added to new GameObjects that act as other players.
 * Listed and Host call the matchmaking API from such an object and expect the callback to have run
 * before the call returns, since Listed returns whatever the callback stored. Lobby names carry a
 * "True:" or "False:" prefix that matches whether a password is set, and the UI shows only the
 * part after the colon. NetManager's static fields report hosting, online state and connections.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using Xunit;

// Lobbies are created, listed and joined; the waiting room starts the match; a drop ends it.
public class MultiplayerTests
{
    // Another player's matchmaking, through the stand-in of the service.
    static NetworkMatch Other() { return new GameObject("OtherPlayer").AddComponent<NetworkMatch>(); }

    /// <summary>
    /// Lists the first page of up to 20 matches with an empty name filter. The result stays null if
    /// the callback has not run by the time the call returns.
    /// </summary>
    static List<MatchInfoSnapshot> Listed()
    {
        List<MatchInfoSnapshot> found = null;
        Other().ListMatches(0, 20, "", false, 0, 0, (ok, info, list) => found = list);
        return found;
    }

    /// <summary>
    /// Creates an advertised two-player match with the given password and ignores the callback's
    /// result.
    /// </summary>
    static void Host(string name, string password)
    {
        Other().CreateMatch(name, 2, true, password, "", "", 0, 0, (ok, info, m) => { });
    }

    /// <summary>
    /// Looks up the scene's NetManager on every access, for the disconnect calls.
    /// </summary>
    static NetManager Net { get { return Play.Find<NetManager>("NetManager"); } }

    [Fact]
    public void ACreatedLobbyWaitsForASecondPlayerThenStartsTheMatchWhichALeavingOpponentEnds()
    {
        Play.Start();
        // The press reaches screen 2, then a lobby named Rocks is created with a password, which
        // leads to the waiting screen 8.
        Play.Do("press 600 300", "wait 0.1", "release", "click Multiplayer", "click CreateLobby",
            "type LobbyName Rocks", "toggle PasswordToggle", "type Password pw", "click Create");
        Assert.Equal(8, Play.Menu);
        MatchInfoSnapshot lobby = Assert.Single(Listed());
        // The listed name is the typed name prefixed by "True:" because the password toggle was
        // on.
        Assert.Equal("True:Rocks", lobby.name);
        Assert.True(lobby.isPrivate);
        Assert.True(NetManager.online && NetManager.isServer);
        Play.Do("wait 2.5");
        Assert.Contains("text WaitStatus: ...", Play.Show());

        bool joined = false;
        // Joining with the right password gives the host two connections.
        Other().JoinMatch(lobby.networkId, "pw", "", "", 0, 0, (ok, info, m) => joined = ok);
        Assert.True(joined);
        Assert.Equal(2, NetManager.connections.Count);
        // About a second later the status shows the join. After another second the match starts on
        // screen 0 with teams Alpha and Beta and no AI component.
        Play.Do("wait 1.1");
        Assert.Contains("text WaitStatus: Player joined", Play.Show());
        Assert.Contains("text WaitPlayerCount: 2/2", Play.Show());
        Play.Do("wait 1");
        Assert.Equal(0, Play.Menu);
        Assert.Equal(new[] { "Alpha", "Beta" }, TeamManager.Teams.Select(t => t.TeamName).ToArray());
        Assert.Null(Camera.main.GetComponent<AITeam>());
        // Money starts at 1000 and rises by 100 over the next 10 seconds.
        Assert.Equal(1000f, SideMenuManager.fMoney);
        Play.Do("wait 10");
        Assert.Equal(1100f, SideMenuManager.fMoney);

        // Dropping connection 1 with a timeout shows the opponent-left end text.
        Net.DisconnectRemote(NetManager.connections[1], NetworkError.Timeout);
        Play.Do("wait 0.1");
        Assert.Contains("text EndText: Game Ended / Opponent Left", Play.Show());
    }

    [Fact]
    public void LobbiesAreListedWithTheirLocksAndAWrongPasswordTurnsTheFieldRed()
    {
        Play.Start();
        Host("False:Open", "");
        Host("True:Secret", "s3");
        Play.Do("press 600 300", "wait 0.1", "release", "click Multiplayer", "click JoinLobby", "wait 0.2");
        Assert.Equal(7, Play.Menu);
        // Only active labels count, in the order found. Each label shows its name without the
        // prefix, pass follows the prefix, and the locked label's key icon is fully opaque.
        LobbyLabel[] labels = Engine.Objects().Select(go => go.GetComponent<LobbyLabel>()).Where(l => l != null && l.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(new[] { "Open", "Secret" }, labels.Select(l => l.GetComponentInChildren<Text>().text).ToArray());
        Assert.Equal(new[] { false, true }, labels.Select(l => l.pass).ToArray());
        Assert.Equal(1f, labels[1].key.color.a);

        Play.Do("click Secret");
        Assert.Equal(9, Play.Menu);
        Assert.Contains("text ServerName: Secret", Play.Show());
        Play.Do("type JoinPassword bad", "click EnterPassword");
        // A wrong password tints the field (1, 0.42, 0.42), and only the green channel is
        // compared.
        Assert.Equal(new Color(1f, 0.42f, 0.42f).g, Play.Find<Image>("JoinPassword").color.g);

        Play.Do("type JoinPassword s3", "click EnterPassword");
        // The right password joins, which raises the lobby's size to 2. A client-side disconnect
        // then shows the host-lost text.
        Assert.Equal(2, Listed().Single(m => m.name == "True:Secret").currentSize);
        Net.ClientDisconnected(NetworkError.Timeout);
        Assert.Contains("text EndText: Game Ended / Disconnected from host", Play.Show());
    }

    [Fact]
    public void FindGameJoinsAnOpenLobbyOrHostsOneAndCancelGoesBackToLocalHosting()
    {
        Play.Start();
        Host("True:Locked", "x");
        Host("False:Open", "");
        Play.Do("press 600 300", "wait 0.1", "release", "click Multiplayer", "click FindGame", "wait 0.2");
        // FindGame joins the open lobby and leaves the locked one at its single player.
        Assert.Equal(2, Listed().Single(m => m.name == "False:Open").currentSize);
        Assert.Equal(1, Listed().Single(m => m.name == "True:Locked").currentSize);

        // With no open lobby left it hosts one of its own, until cancelled.
        Play.Do("click CancelWaiting", "click FindGame", "wait 0.2");
        // The lobby it hosts for itself is unlocked and named Default.
        Assert.Contains(Listed(), m => m.name == "False:Default");
        Play.Do("click CancelWaiting", "wait 0.1");
        Assert.Equal(5, Play.Menu);
        // Cancelling removes that lobby and returns to local hosting: still server, not online,
        // and with a local player.
        Assert.DoesNotContain(Listed(), m => m.name == "False:Default");
        Assert.True(NetManager.isServer && !NetManager.online);
        Assert.NotNull(SideMenuManager.MyPlayer);
    }

    [Fact]
    public void ACancelledLobbyStopsItsWaitAndTheHostKeepsItsOwnConnectionForASinglePlayerMatch()
    {
        Play.Start();
        Play.Do("press 600 300", "wait 0.1", "release", "click Multiplayer", "click CreateLobby", "type LobbyName Rocks",
            "click Create", "wait 2.5", "click CancelWaiting", "wait 3");
        // After the cancel and a 3 s wait, no join status appears.
        Assert.DoesNotContain("Player joined", Play.Show());
        Play.Do("click CreateLobby", "type LobbyName Again", "click Create", "wait 1.5");
        Assert.Contains("text WaitPlayerCount: 1/2", Play.Show());

        // The lobby list and back, then a single-player match: a missile is chosen and launched.
        Play.Do("click CancelWaiting", "click JoinLobby", "wait 1", "click JoinLobby", "click Multiplayer");
        // After the menu round trip, a single-player match still launches; bLeftTheNest shows that
        // the rocket has left its base.
        Play.StartSinglePlayer(true);
        Play.Do("wait 12", "click Rocket", "wait 1", "click HelpButton", "click Missile", "wait 1", "click HelpButton");
        Play.Do("tap BaseTouch " + Play.BaseTouchIndex(0), "wait 1.2", "click HelpButton");
        GameObject rocket = TeamManager.Teams[0].Rockets.Last();
        Play.Pull(rocket, 10, -300);
        Assert.True(rocket.GetComponent<Forces>().bLeftTheNest);
    }
}
