/*
 * One test follows a single-player start from the first help pop-up through both bases landing,
 * checks the bases and ownership bars, then restarts with the same prefs to see dismissed help
 * stay away.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The single-player start.
public class SinglePlayerTests
{
    [Fact]
    public void TeamsLandTheirBasesUnderHelpThatFreezesTimeOnce()
    {
        // The folder is kept so the second Start reads what this run saved.
        string prefs = Play.Start();
        Play.StartSinglePlayer(false);
        Assert.Equal(new[] { "Alpha", "Beta" }, TeamManager.Teams.ConvertAll(t => t.TeamName).ToArray());
        // The AI component on the camera plays team 1, Beta.
        Assert.Equal(1, Camera.main.GetComponent<AITeam>().iTeam);
        // The Moon's collider is off while the landers descend and on once they have landed.
        Assert.False(GameObject.FindGameObjectWithTag("Moon").GetComponent<SphereCollider>().enabled);
        Play.Do("wait 0.2");
        Assert.Contains("text HelpText: Your aim is to destroy all enemy bases", Play.Show());

        // At 0.7 s the pop-up has frozen time; the lander not moving over a further second
        // confirms it.
        Play.Do("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Vector3 lander = TeamManager.Teams[0].Rockets[0].transform.position;
        Play.Do("wait 1");
        Assert.Equal(lander, TeamManager.Teams[0].Rockets[0].transform.position);
        Play.Do("click HelpButton", "wait 0.3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("text HelpText: Here you can choose from 3 classes of rockets!", Play.Show());
        // The other two pop-ups, then twelve seconds for both landers to set down.
        Play.Do("wait 1.5", "click HelpButton", "wait 1.5", "click HelpButton", "wait 12");

        Assert.True(GameObject.FindGameObjectWithTag("Moon").GetComponent<SphereCollider>().enabled);
        Assert.Contains("text Money: £1000000k", Play.Show());
        for (int t = 0; t < 2; t++)
        {
            Team team = TeamManager.Teams[t];
            Assert.Single(team.Bases);
            GameObject b = team.Bases[0].BaseObj;
            Assert.Equal(8, b.GetComponentsInChildren<CollisionDetect>().Length);
            Assert.Equal(team.TeamColor.g, b.transform.GetChild(0).GetComponent<SpriteRenderer>().material.color.g);
            Assert.NotNull(team.Bases[0].HealthBar);
            Assert.Equal(b.transform, team.Bases[0].SelectView.transform.parent);
            // Alpha's base stands on surface 0 and Beta's on surface 2.
            Assert.Equal(t == 0 ? 0 : 2, Generate.surfaceManager.baseSurfaceLocation(b));
        }
        RectTransform alpha = GameObject.FindGameObjectWithTag("OwnershipBarAlpha").GetComponent<RectTransform>();
        RectTransform beta = GameObject.FindGameObjectWithTag("OwnershipBarBeta").GetComponent<RectTransform>();
        Assert.True(alpha.offsetMax.x < 0 && beta.offsetMin.x > 0);
        // The bars leave a 400-unit gap between Alpha's right edge and Beta's left edge.
        Assert.Equal(400f, beta.offsetMin.x - alpha.offsetMax.x, 2);
        // A Beta base founded where Alpha's stands contests every surface block near both: none is left Alpha's.
        GameObject alphaBase = TeamManager.Teams[0].Bases[0].BaseObj;
        // The first object AddBase returns is moved onto Alpha's base and handed to Beta, which
        // moves Alpha's right edge to -400.
        GameObject[] made = Camera.main.GetComponentInChildren<TeamManager>().AddBase(0, 1, alphaBase.transform.position, 0);
        made[0].transform.position = alphaBase.transform.position;
        TeamManager.Teams[1].AddBase(made[0], 0);
        Assert.Equal(-400f, alpha.offsetMax.x, 2);

        // A dismissed pop-up never shows again.
        Play.Start(prefs);
        Play.StartSinglePlayer(false);
        Play.Do("wait 1");
        // No pop-up froze time and no animator reports isOpen=True.
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("isOpen=True", Play.Show());
    }
}
