/*
 * Drives one player bomber per cargo through the shared Play helpers and checks what each cargo
 * does, then has the AI team launch bombers at the player's base. LaunchBomber picks the cargo,
 * taps the own base, pulls the newest rocket in team 0's list and asserts that it releases and
 * then disappears. The main test finds each dropped object by its clone name through Named. All
 * launches run in order on one match, with waits between them, and money is read again just before
 * each launch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A bomber releases its cargo at the peak of its flight.
public class BomberTests
{
    /// <summary>
    /// Returns null when no object has this exact name, which the later null checks on destroyed
    /// cargo rely on.
    /// </summary>
    static GameObject Named(string name) { return Engine.Objects().FirstOrDefault(go => go.name == name); }

    // Launched up and to the left, the bomber peaks above the surface beside the base.
    static void LaunchBomber(string cargo, bool first)
    {
        // Tapping the own base creates the bomber, which is then the last entry in team 0's rocket
        // list.
        Play.Do("click Rocket", "click Bomber", "click " + cargo, "tap BaseTouch " + Play.BaseTouchIndex(0));
        GameObject bomber = TeamManager.Teams[0].Rockets.Last();
        Assert.Equal("Bomber(Clone)", bomber.name);
        // Only the first launch waits for the help popup and dismisses it; later launches skip
        // that.
        if (first) Play.Do("wait 1.2", "click HelpButton");
        Play.Pull(bomber, 300, -200);
        Play.Do("wait 1.2");
        // Release is checked 1.2 s after letting go, and the bomber must be destroyed 1.3 s later;
        // Unity's overloaded == makes a destroyed object equal null.
        Assert.True(bomber.GetComponent<BomberTrigger>().bReleased);
        Play.Do("wait 1.3");
        Assert.True(bomber == null, "the bomber is gone once it has let go");
    }

    [Fact]
    public void EachCargoDoesItsWorkWhereTheBomberLetsGo()
    {
        Play.ReadyToLaunch(4);
        Play.Do("click CrossButton");
        Play.QuietAI();

        float money = SideMenuManager.fMoney;
        LaunchBomber("Bomb", true);
        GameObject bomb = Named("Bomb(Clone)");
        Play.Do("wait 2");
        Assert.True(bomb == null, "the bomb blew up where it landed");
        Assert.True(SideMenuManager.fMoney > money - 500, "the bomb pays for what it hit");

        Play.Do("wait 8");
        money = SideMenuManager.fMoney;
        // Blocks and their positions are stored by index before the launch. A block that is
        // unfrozen and has moved more than one unit closer to the hole proves the pull, and the
        // null check skips blocks destroyed meanwhile.
        CollisionDetect[] blocks = Engine.Objects().Select(go => go.GetComponent<CollisionDetect>()).Where(c => c != null).ToArray();
        Vector3[] were = blocks.Select(c => c.transform.position).ToArray();
        LaunchBomber("Blackhole", false);
        GameObject hole = Named("Blackhole(Clone)");
        Assert.True(SideMenuManager.fMoney > money - 2500, "the blackhole pays for what it catches");
        Assert.Contains(Enumerable.Range(0, blocks.Length), i => blocks[i] != null && blocks[i].bUnFreeze
            && Vector3.Distance(blocks[i].transform.position, hole.transform.position) < Vector3.Distance(were[i], hole.transform.position) - 1);
        Play.Do("wait 4");
        Assert.True(hole == null, "the blackhole vanished");

        Play.Do("wait 4");
        money = SideMenuManager.fMoney;
        LaunchBomber("Laser", false);
        GameObject satellite = Named("Laser(Clone)");
        // The particle system playing on the satellite is checked first; a second later some block
        // must be below full health.
        Assert.True(satellite.GetComponentInChildren<ParticleSystem>().isPlaying);
        Play.Do("wait 1");
        Assert.Contains(Engine.Objects(), go => go.GetComponent<CollisionDetect>() != null && go.GetComponent<CollisionDetect>().fCurrentHealth < go.GetComponent<CollisionDetect>().fHealth);
        Play.Do("wait 5");
        Assert.True(satellite == null, "the satellite blew up");
        Assert.True(SideMenuManager.fMoney > money - 2500, "the satellite pays for what it hit");

        Play.Do("wait 4");
        LaunchBomber("Cluster", false);
        Assert.Equal(2, Engine.Objects().Count(go => go.name == "Bomb(Clone)"));

        // The AI team's satellite and blackhole, though that team has no connection to pay, end too.
        foreach (int load in new[] { 4, 2 })
        {
            // RocketCreate is called directly for team 1, aimed at the player's first base, once
            // with each load value.
            Camera.main.GetComponent<AITeam>().RocketCreate(1, 0, TeamManager.Teams[0].Bases[0].BaseObj, load);
            BomberTrigger aiBomber = Named("BomberAI(Clone)").GetComponent<BomberTrigger>();
            // WaitFor polls the release flag with an upper bound of 80; gBomb then names the
            // dropped object whose end is awaited.
            Assert.True(Play.WaitFor(() => aiBomber.bReleased, 80), "released");
            GameObject dropped = aiBomber.gBomb;
            Assert.True(Play.WaitFor(() => dropped == null, 8), "the AI's " + dropped.name + " ended");
        }
    }
}
