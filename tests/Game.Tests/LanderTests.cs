using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// A lander drops its cargo on a free surface, or shrinks away where there is no suitable land.
public class LanderTests
{
    static GameObject Launch(string cargo, float dx, float dy, bool first = false)
    {
        Play.Do("click Rocket", "click Lander", "click " + cargo, "tap BaseTouch " + Play.BaseTouchIndex(0));
        GameObject lander = TeamManager.Teams[0].Rockets.Last();
        if (first) Play.Do("wait 1.2", "click HelpButton");
        Play.Pull(lander, dx, dy);
        return lander;
    }

    // An enemy missile put where the turret or field can reach it, as the enemy's launches come.
    static MissileDetection EnemyMissile(Vector3 at)
    {
        GameObject m = Object.Instantiate(Camera.main.GetComponentInChildren<SideMenuManager>().ContactRocket, at, Quaternion.identity);
        NetworkServer.Spawn(m);
        m.GetComponent<MissileDetection>().ParentTeam = TeamManager.Teams[1];
        TeamManager.Teams[1].Rockets.Add(m);
        return m.GetComponent<MissileDetection>();
    }

    [Fact]
    public void CargoIsDroppedOnAFreeSurfaceAndDoesItsWork()
    {
        Play.ReadyToLaunch(3);
        Play.Do("click CrossButton");
        Play.QuietAI();

        GameObject lander = Launch("Tracker Turret", 150, -100, true);
        Assert.True(Play.WaitFor(() => Play.Notified("Base Created!"), 10));
        Play.Do("wait 1.5");
        Assert.True(lander == null, "the lander shrank away");
        TurretCl turret = Assert.Single(TeamManager.Teams[0].Turrets);
        Assert.Equal(0, turret.TurretObj.GetComponent<Turret>().iTeam);
        Assert.Same(TeamManager.Teams[0].TeamMaterial, turret.TurretObj.GetComponentInChildren<Renderer>().material);
        // Its tracking bullets bring down an enemy rocket in range.
        MissileDetection enemy = EnemyMissile(turret.TurretObj.transform.position + new Vector3(-15, 5, 0));
        // They fly at 40 units a second.
        BulletTrack shot = null;
        Assert.True(Play.WaitFor(() => (shot = Engine.Objects().Select(go => go.GetComponent<BulletTrack>()).FirstOrDefault(b => b != null && b.isOnWay)) != null, 3));
        Vector3 at = shot.transform.position;
        Play.Do("wait 0.16");
        Assert.Equal(40 * 0.16f, Vector3.Distance(at, shot.transform.position), 1);
        Assert.True(Play.WaitFor(() => enemy.bBlowUp, 6));

        Play.Do("wait 3");
        // Landing back on the own base finds no suitable land.
        lander = Launch("Turret", 10, -200);
        Assert.True(Play.WaitFor(() => Play.Notified("Suitable Land Not Found"), 10));
        Play.Do("wait 2");
        Assert.True(lander == null, "the lander shrank away");
        Assert.Single(TeamManager.Teams[0].Turrets);

        Play.Do("wait 8");
        Launch("Money", -150, -100);
        Assert.True(Play.WaitFor(() => GameObject.Find("MoneyMaker(Clone)") != null, 12));
        float money = SideMenuManager.fMoney;
        Play.Do("wait 10.1");
        Assert.Equal(money + 200, SideMenuManager.fMoney);

        Play.Do("wait 2");
        Launch("Force field", 150, -20);
        Assert.True(Play.WaitFor(() => GameObject.Find("ForceField(Clone)") != null, 12));
        GameObject field = GameObject.Find("ForceField(Clone)");
        // It flies level over the field, through its reach, where it would meet nothing else.
        Vector3 up = field.transform.position.normalized, along = new Vector3(-up.y, up.x, 0);
        MissileDetection entering = EnemyMissile(field.transform.position + up * 4 - along * 12);
        Play.Do("wait 0.1");
        entering.GetComponent<Rigidbody>().WakeUp();
        entering.GetComponent<Rigidbody>().velocity = along * 20;
        Assert.True(Play.WaitFor(() => entering.bBlowUp, 0.6f));
        Assert.True(Vector3.Distance(entering.transform.position, field.transform.position) < 8);
        Play.Do("wait 60");
        Assert.True(field == null, "the force field closed and went");
    }
}
