using System.Linq;
using UnityEngine;
using Xunit;

// J5: launching from an own ready base by pulling the rocket back and letting go.
public class LaunchTests
{
    public static int BaseTouchIndex(int team)
    {
        GameObject[] touches = Engine.Objects().Where(go => go.name == "BaseTouch").ToArray();
        return System.Array.FindIndex(touches, t => t.transform.parent.gameObject == TeamManager.Teams[team].Bases[0].BaseObj);
    }

    public static Vector3 Screen(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

    /// <summary>Starts a match with both bases down and the launch's help already read.</summary>
    public static void ReadyToLaunch()
    {
        Play.Start();
        SinglePlayerTests.StartSinglePlayer(true);
        Play.Do("wait 12", "click Rocket", "wait 1", "click HelpButton", "click Missile", "wait 1", "click HelpButton");
    }

    /// <summary>Presses on the rocket, drags it by (dx, dy) pixels and lets go.</summary>
    public static void Pull(GameObject rocket, float dx, float dy)
    {
        Vector3 p = Screen(rocket);
        Play.Do("press " + p.x + " " + p.y, "wait 0.1", "press " + (p.x + dx) + " " + (p.y + dy), "wait 0.1", "release", "wait 0.1");
    }

    [Fact]
    public void AnOwnReadyBaseLaunchesThePulledRocketWhichFliesAndTheBaseReadiesAgain()
    {
        ReadyToLaunch();
        Play.Do("tap BaseTouch " + BaseTouchIndex(1));
        Assert.Contains("text Notification(Clone): Select your own team!", Play.Show());

        Play.Do("tap BaseTouch " + BaseTouchIndex(0));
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
        Pull(rocket, 0, -40);
        Assert.Equal(start, rocket.transform.position);
        Assert.Equal(Vector3.zero, rocket.GetComponent<Rigidbody>().velocity);

        // Pulled toward the planet, it is thrown off the other way and falls back under the pull.
        Pull(rocket, 0, -300);
        Play.Do("wait 0.5");
        float climb = rocket.GetComponent<Rigidbody>().velocity.y;
        Assert.True(climb > 10, "climbing at " + climb);
        Assert.True(rocket.GetComponent<Forces>().bLeftTheNest);
        Assert.Null(Camera.main.GetComponent<CameraManager>().gHit);
        Play.Do("wait 1");
        Assert.True(rocket.GetComponent<Rigidbody>().velocity.y < climb);

        // A base that is not ready answers so.
        Play.Do("click Rocket", "click Missile", "tap BaseTouch " + BaseTouchIndex(0));
        Assert.Contains("text Notification(Clone): Base not available", Play.Show());
        Play.Do("click CrossButton", "wait 9");
        Assert.True(TeamManager.Teams[0].Bases[0].bReady);
        Assert.True(TeamManager.Teams[0].Bases[0].BaseObj.GetComponent<BaseSync>().ready);
    }
}
