/*
 * Tests explosion effects through real launches and through direct calls. FireAtEnemy launches a
 * missile from the own base with a fixed pull so that it lands on the enemy base. The other tests
 * damage blocks with ChangeHealth and then call Generate.CheckBaseIntegrity with the attacking
 * team's index, which shrinks the base's bar, pays the attacker and removes a base left empty.
 * Team 0's money is SideMenuManager.fMoney, while other teams keep their own fMoney. Destroyed
 * objects are detected through Unity's null comparison.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Explosions damage blocks and bases, pay the launching team and remove what has no health left.
public class ExplosionTests
{
    // A missile pulled to the right and a little down flies round the planet's left side onto the enemy base below.
    public static GameObject FireAtEnemy(bool first)
    {
        // Only repeat calls reopen the rocket menu and pick the missile; the first call uses the
        // selection already in place.
        if (!first) Play.Do("click Rocket", "click Missile");
        Play.Do("tap BaseTouch " + Play.BaseTouchIndex(0));
        GameObject rocket = TeamManager.Teams[0].Rockets.Last();
        if (first) Play.Do("wait 1.2", "click HelpButton");
        Play.Pull(rocket, 380, -20);
        return rocket;
    }

    [Fact]
    public void MissilesDamageTheEnemyBaseAndPayUntilTheBaseIsGone()
    {
        Play.ReadyToLaunch();
        GameObject enemy = TeamManager.Teams[1].Bases[0].BaseObj;
        GameObject bar = TeamManager.Teams[1].Bases[0].HealthBar;
        float money = SideMenuManager.fMoney;

        GameObject rocket = FireAtEnemy(true);
        Play.Do("wait 6");
        Assert.True(rocket == null, "the rocket shrank away");
        Assert.DoesNotContain(rocket, TeamManager.Teams[0].Rockets);
        CollisionDetect[] blocks = enemy.GetComponentsInChildren<CollisionDetect>();
        Assert.All(blocks, b => Assert.True(b.fCurrentHealth < 100));
        Assert.True(bar.transform.localScale.x < 3 && bar.GetComponent<Image>().color.r > 0);
        // The lower bound is eight blocks times the missile's damage of 66, so at least 528 must
        // be paid for the hit.
        Assert.True(SideMenuManager.fMoney >= money + 8 * 66, "paid " + (SideMenuManager.fMoney - money));

        Play.Do("wait 5");
        money = SideMenuManager.fMoney;
        FireAtEnemy(false);
        Play.Do("wait 6");
        // The second missile empties the base. Its object and bar are destroyed, team 1's base
        // list empties, surface 2 is freed with owner -1, and the end text shows a win.
        Assert.True(enemy == null && bar == null, "the base and its bar are gone");
        Assert.Empty(TeamManager.Teams[1].Bases);
        Assert.False(Generate.surfaceManager.surfaces[2].occupied);
        Assert.Equal(-1, Generate.surfaceManager.surfaces[2].teamOwner);
        Assert.True(SideMenuManager.fMoney >= money + 8 * 66, "paid " + (SideMenuManager.fMoney - money));
        Assert.Contains("text EndText: You win", Play.Show());
    }

    [Fact]
    public void ABaseWithNoHealthLeftPaysItsAttackerAndOneWithSomeHasItsBarShrunk()
    {
        Play.ReadyToLaunch();
        float side = SideMenuManager.fMoney, team1 = TeamManager.Teams[1].fMoney;
        Base hurt = TeamManager.Teams[1].Bases[0];
        CollisionDetect[] blocks = hurt.BaseObj.GetComponentsInChildren<CollisionDetect>();
        // Block 0 loses 100 and block 1 loses 50, which leaves 650 of the eight blocks' 800
        // health.
        blocks[0].ChangeHealth(-100);
        blocks[1].ChangeHealth(-50);
        Generate.CheckBaseIntegrity(hurt.BaseObj, 0);
        // Six and a half blocks' health of eight left: the bar keeps that share and turns that far to red.
        Play.Do("wait 0.1");
        // The bar's x scale is 3 × 650/800 = 2.4375, and its red channel is the lost share,
        // 150/800 = 0.1875, both compared to three decimals.
        Assert.Equal(3 * 650f / 800, hurt.HealthBar.transform.localScale.x, 3);
        Assert.Equal(new Color(150f / 800, 650f / 800, 0).r, hurt.HealthBar.GetComponent<Image>().color.r, 3);
        // A base that still has health pays nobody.
        Assert.Equal(side, SideMenuManager.fMoney);

        // The player's team (0) is paid through the side menu, any other team in its own purse.
        foreach (CollisionDetect b in blocks) b.ChangeHealth(-100);
        // With attacker index 1, the 1000 goes into team 1's own purse and the side menu is
        // unchanged, even though the base belongs to team 1.
        Generate.CheckBaseIntegrity(hurt.BaseObj, 1);
        Assert.Equal(team1 + 1000, TeamManager.Teams[1].fMoney);
        Assert.Equal(side, SideMenuManager.fMoney);
        Base own = TeamManager.Teams[0].Bases[0];
        foreach (CollisionDetect b in own.BaseObj.GetComponentsInChildren<CollisionDetect>()) b.ChangeHealth(-100);
        // With attacker index 0, the same 1000 is paid through the side menu instead.
        Generate.CheckBaseIntegrity(own.BaseObj, 0);
        Assert.Equal(side + 1000, SideMenuManager.fMoney);
    }

    [Fact]
    public void ABlastSetsOffTheMissilesInItsRadiusWhichShrinkAwayAndLeaveTheirTeam()
    {
        Play.ReadyToLaunch();
        SideMenuManager menu = Camera.main.GetComponentInChildren<SideMenuManager>();
        GameObject[] missiles = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // The two contact missiles sit 3 units apart at x 60 and 63. They are spawned on the
            // server and added to team 0's rockets so that the cleanup can remove them from the
            // list.
            missiles[i] = Object.Instantiate(menu.ContactRocket, new Vector3(60 + 3 * i, 0, -3), Quaternion.identity);
            UnityEngine.Networking.NetworkServer.Spawn(missiles[i]);
            missiles[i].GetComponent<MissileDetection>().ParentTeam = TeamManager.Teams[0];
            TeamManager.Teams[0].Rockets.Add(missiles[i]);
        }
        Play.Do("wait 0.1");
        float money = SideMenuManager.fMoney;
        // Blowing up the first missile sets off the second, which lies inside its radius.
        missiles[0].GetComponent<MissileDetection>().BlowUp();
        Assert.True(missiles[1].GetComponent<MissileDetection>().bBlowUp);
        // Each blast pays 100 for the other missile in it.
        Assert.Equal(money + 200, SideMenuManager.fMoney);
        Play.Do("wait 1.5");
        Assert.True(missiles[0] == null && missiles[1] == null);
        Assert.DoesNotContain(TeamManager.Teams[0].Rockets, r => r != null && (r == missiles[0] || r == missiles[1]));
    }

    [Fact]
    public void BlocksComeLooseAtAQuarterAndDieAtNoneOrFiveSecondsLaterUnlessFrozenAgain()
    {
        Play.Start();
        Play.StartSinglePlayer(true);
        // Losing 75 leaves a quarter of the health, so block 0 comes loose on layer 14 and is no
        // longer static. Losing 100 marks block 1 for death. Block 2 also drops to a quarter, but
        // it is frozen again.
        CollisionDetect[] blocks = Generate.surfaceManager.surfaces[1].surfaceGen.TopBlocks.Take(3).Select(b => b.GetComponent<CollisionDetect>()).ToArray();
        blocks[0].ChangeHealth(-75);
        blocks[1].ChangeHealth(-100);
        blocks[2].ChangeHealth(-75);
        Play.Do("wait 0.1");
        Assert.True(blocks[0].bUnFreeze && blocks[0].gameObject.layer == 14 && !blocks[0].gameObject.isStatic);
        Assert.True(blocks[1].bDeath);
        blocks[2].Freeze();
        Play.Do("wait 2");
        Assert.True(blocks[1] == null, "a block with no health shrinks and dies");
        Assert.False(blocks[0].bDeath);
        // About 5.6 s after the damage the loose block is marked dead, and 2 s later it is gone,
        // while the refrozen block survives.
        Play.Do("wait 3.5");
        Assert.True(blocks[0].bDeath);
        Play.Do("wait 2");
        Assert.True(blocks[0] == null, "a loose block dies five seconds later");
        Assert.False(blocks[2] == null || blocks[2].bDeath);
    }
}
