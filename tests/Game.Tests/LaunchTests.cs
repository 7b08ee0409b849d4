using System.Linq;
using UnityEngine;
using Xunit;

// Launching from an own ready base by pulling the rocket back and letting go.
public class LaunchTests
{
    [Fact]
    public void AnOwnReadyBaseLaunchesThePulledRocketWhichFliesAndTheBaseReadiesAgain()
    {
        Play.ReadyToLaunch();
        Play.Do("tap BaseTouch " + Play.BaseTouchIndex(1));
        Assert.Contains("text Notification(Clone): Select your own team!", Play.Show());

        Play.Do("tap BaseTouch " + Play.BaseTouchIndex(0));
        GameObject rocket = TeamManager.Teams[0].Rockets.Last();
        Assert.Equal("Missile(Clone)", rocket.name);
        Assert.Equal(22000f, rocket.GetComponent<ForceController>().fThrust);
        Assert.Equal(55f, rocket.GetComponent<MissileDetection>().fHealth);
        Assert.Equal(66f, rocket.GetComponent<MissileDetection>().fDamage);
        Assert.Equal(TeamManager.Teams[0].TeamColor.g, rocket.GetComponentInChildren<SpriteRenderer>().material.color.g);
        Assert.Same(rocket, Camera.main.GetComponent<CameraManager>().gHit);
        Assert.False(TeamManager.Teams[0].Bases[0].bReady);
        Play.Do("wait 1.2", "click HelpButton");

        // A short drag puts it back to wait.
        Vector3 start = rocket.transform.position;
        Play.Pull(rocket, 0, -40);
        Assert.Equal(start, rocket.transform.position);
        Assert.Equal(Vector3.zero, rocket.GetComponent<Rigidbody>().velocity);

        // Pulled toward the planet, it is thrown off the other way and falls back under the pull.
        Play.Pull(rocket, 10, -300);
        Play.Do("wait 0.5");
        float climb = rocket.GetComponent<Rigidbody>().velocity.y;
        Assert.True(climb > 10, "climbing at " + climb);
        Assert.True(rocket.GetComponent<Forces>().bLeftTheNest);
        Assert.Null(Camera.main.GetComponent<CameraManager>().gHit);
        Play.Do("wait 1");
        Assert.True(rocket.GetComponent<Rigidbody>().velocity.y < climb);

        // A base that is not ready answers so.
        Play.Do("click Rocket", "click Missile", "tap BaseTouch " + Play.BaseTouchIndex(0));
        Assert.Contains("text Notification(Clone): Base not available", Play.Show());
        Play.Do("click CrossButton", "wait 9");
        Assert.True(TeamManager.Teams[0].Bases[0].bReady);
        Assert.True(TeamManager.Teams[0].Bases[0].BaseObj.GetComponent<BaseSync>().ready);

        // Two bases whose waits run out on the same tick are both ready then.
        Play.QuietAI();
        Play.Do("wait 10");
        Base[] both = { TeamManager.Teams[0].Bases[0], TeamManager.Teams[1].Bases[0] };
        foreach (Base b in both) b.ReadyUp(10);
        Play.Do("wait 10.2");
        Assert.All(both, b => Assert.True(b.bReady));
    }
}
