using System.Linq;
using UnityEngine;
using Xunit;

// Every 20 s the AI launches what it can pay for from a ready base, flown by its neural net.
public class AITests
{
    static GameObject Named(string name) { return Engine.Objects().FirstOrDefault(go => go.name == name); }

    static float AlphaBaseHealth()
    {
        return TeamManager.Teams[0].Bases.Sum(b => b.BaseObj.GetComponentsInChildren<CollisionDetect>().Sum(c => c.fCurrentHealth));
    }

    [Fact]
    public void TheAILandsThenFiresMissilesAndOncePaidBombsTheNearestEnemyBase()
    {
        Play.Start();
        Play.StartSinglePlayer(true);
        Team ai = TeamManager.Teams[1];
        Assert.Equal(1500f, ai.fMoney);

        // A lander first, while a surface is free and the money lasts; it pays for the lander and its Base cargo
        // and founds a base. It flies to a top block that is there, though a free surface's first one is gone.
        Assert.True(Play.WaitFor(() => ai.Bases != null && ai.Bases.Count == 1, 20));
        foreach (var surface in Generate.surfaceManager.surfaces.Where(s => !s.occupied)) Object.Destroy(surface.surfaceGen.TopBlocks[0]);
        Assert.True(Play.WaitFor(() => Named("LanderAI(Clone)") != null, 25));
        GameObject lander = Named("LanderAI(Clone)");
        Assert.Equal(1500f - 1000 - 200, ai.fMoney);
        Assert.Equal(1, lander.GetComponent<BaseCreator>().iChosenCargo);
        Vector3 from = lander.transform.position;
        Play.Do("wait 3");
        Assert.True(Vector3.Distance(from, lander.transform.position) > 1, "the net flies it");
        Assert.True(Play.WaitFor(() => ai.Bases.Count == 2, 45));

        // Then missiles, which cost nothing, while a bomber is too dear; they blow up there and pay for what they hit.
        Assert.True(Play.WaitFor(() => Named("MissileAI(Clone)") != null, 25));
        MissileDetection missile = Named("MissileAI(Clone)").GetComponent<MissileDetection>();
        Assert.Equal(300f, ai.fMoney);
        Assert.True(Play.WaitFor(() => missile.bBlowUp, 60), "the missile blew up");
        Play.Do("wait 0.5");
        Assert.True(ai.fMoney > 300, "the AI is paid for what it hit");

        // Paid, a bomber with the dearest cargo left money pays for: a cluster, or else a bomb.
        float before = 0;
        Assert.True(Play.WaitFor(() => { bool up = Named("BomberAI(Clone)") != null; if (!up) before = ai.fMoney; return up; }, 25));
        GameObject bomber = Named("BomberAI(Clone)");
        Assert.Same(Camera.main.GetComponentInChildren<SideMenuManager>().CarrierLoad[before - 500 >= 200 ? 3 : 0], bomber.GetComponent<BomberTrigger>().gBomb);

        // Alone in the sky, the missiles in flight taken away, the bomber lets its bomb go over the enemy base.
        foreach (GameObject m in ai.Rockets.Where(r => r != null && r.name == "MissileAI(Clone)")) Object.Destroy(m);
        bool released = false;
        Play.WaitFor(() => (released |= bomber != null && bomber.GetComponent<BomberTrigger>().bReleased) || bomber == null, 60);
        Assert.True(released, "the bomber let go of its bomb");
        Assert.True(TeamManager.Teams[0].Bases.Count == 0 || AlphaBaseHealth() < 800);
    }
}
