/*
 * Boots the game once, checks the starting state, then walks the menu screens, reading Play.Menu
 * as the screen number after each step. The world must have four surfaces that each have top
 * blocks, plus a moon, water and a local player, with this instance acting as server.
 */
using UnityEngine;
using Xunit;

// Boot and menus.
public class BootTests
{
    [Fact]
    public void BootsHostsAndBuildsTheWorldThenTheMenusOpenAndClose()
    {
        Play.Start();

        string shown = Play.Show();
        Assert.Contains("text XPTeam: Team Alpha", shown);
        Assert.Contains("text XPLevel: Level ", shown);
        Assert.Contains("till Level", shown);
        Assert.Equal(1, Play.Menu);
        Assert.True(NetManager.isServer);
        Assert.Equal(4, Generate.surfaceManager.surfaces.Count);
        Assert.All(Generate.surfaceManager.surfaces, s => Assert.NotEmpty(s.surfaceGen.TopBlocks));
        Assert.NotNull(GameObject.FindGameObjectWithTag("Moon"));
        Assert.NotNull(GameObject.Find("Water(Clone)"));
        Assert.NotNull(Camera.main.GetComponentInChildren<SideMenuManager>());
        Assert.NotNull(SideMenuManager.MyPlayer);

        // A press and release on the title screen moves from screen 1 to screen 2.
        Play.Do("press 600 300", "wait 0.1", "release");
        Assert.Equal(2, Play.Menu);
        Play.Do("click Settings");
        Assert.Equal(3, Play.Menu);
        Play.Do("click Settings", "click HowTo");
        Assert.Equal(4, Play.Menu);
        Play.Do("click HowTo", "click Multiplayer");
        Assert.Equal(5, Play.Menu);
        Play.Do("click CreateLobby");
        Assert.Equal(6, Play.Menu);
        Play.Do("click CreateLobby", "click Multiplayer");
        Assert.Equal(2, Play.Menu);
    }
}
