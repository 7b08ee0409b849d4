using UnityEngine;
using Xunit;

// A team without bases ends the match; a win counts toward the next level; the end text restarts.
public class EndTests
{
    // What a missile's blast does to a base it empties of health.
    static void DestroyBase(int team)
    {
        GameObject b = TeamManager.Teams[team].Bases[0].BaseObj;
        foreach (CollisionDetect block in b.GetComponentsInChildren<CollisionDetect>()) block.ChangeHealth(-block.fHealth);
        Generate.CheckBaseIntegrity(b, 1 - team);
    }

    [Fact]
    public void LosingTheLastBaseEndsTheMatchAndTheEndTextRestarts()
    {
        string prefs = Play.Start();
        Assert.Contains("text XPLevel: Level 1", Play.Show());
        Assert.Contains("text XPWins: 1 win till Level 2", Play.Show());
        Play.StartSinglePlayer(true);
        Play.Do("wait 12");
        DestroyBase(1);
        Play.Do("wait 0.5");
        Assert.Contains("text EndText: You win", Play.Show());
        Assert.True(Play.Find<Animator>("MenuAnimator").GetCurrentAnimatorStateInfo(0).IsName("EndTextVisible"));
        Assert.Equal(2, PlayerPrefs.GetInt("pLevel"));
        Assert.Equal(2, PlayerPrefs.GetInt("pGamesToLevelUp"));
        Assert.Equal(1001000f, SideMenuManager.fMoney);

        Play.Do("click EndText", "wait 0.2");
        Assert.Equal(1, Play.Menu);
        Assert.Contains("text XPLevel: Level 2", Play.Show());
        Assert.Contains("text XPWins: 2 wins till Level 3", Play.Show());
        Assert.Empty(GameObject.FindGameObjectsWithTag("Missile"));

        // The next win needs one fewer; a loss reads "Game over" and counts nothing.
        Play.StartSinglePlayer(false);
        Play.Do("wait 15");
        DestroyBase(0);
        Play.Do("wait 0.5");
        Assert.Contains("text EndText: Game over", Play.Show());
        Assert.Equal(2, PlayerPrefs.GetInt("pGamesToLevelUp"));
    }
}
