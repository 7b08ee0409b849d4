using System.Linq;
using UnityEngine;
using Xunit;

// The remove brush takes surface blocks near an own base, the add brush puts them back into empty space there.
public class BaseBuildingTests
{
    static void Brush(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        Play.Do("press " + p.x + " " + p.y, "wait 0.2", "release", "wait 0.1");
    }

    [Fact]
    public void BlocksAreTakenAndPutBackOnlyNearTheOwnBases()
    {
        Play.Start();
        Play.StartSinglePlayer(true);
        Play.QuietAI();
        Play.Do("wait 12", "click BaseBuilder", "wait 1", "click HelpButton", "click RemoveBlock", "wait 1", "click HelpButton");
        Vector3 own = TeamManager.Teams[0].Bases[0].BaseObj.transform.position;

        // Surface blocks under the brush within 30 of the base are taken and hidden.
        GameObject near = Generate.surfaceManager.surfaces[0].surfaceGen.TopBlocks.First(b => Mathf.Abs(b.transform.position.x - own.x) > 8 && Vector3.Distance(b.transform.position, own) < 20);
        Brush(near.transform.position);
        Assert.False(near.activeSelf);
        int taken = int.Parse(Play.Find<UnityEngine.UI.Text>("BlockCount").text);
        Assert.True(taken > 0);

        // Far from the player's bases the brush takes nothing.
        GameObject far = Generate.surfaceManager.surfaces[2].surfaceGen.TopBlocks[0];
        Brush(far.transform.position);
        Assert.True(far.activeSelf);
        Assert.Contains("text BlockCount: " + taken, Play.Show());

        // The add brush puts the last taken back into empty space near the base, one at a time.
        Play.Do("click AddBlock", "wait 1", "click HelpButton");
        Vector3 empty = own + new Vector3(6, 8, 0);
        Brush(empty);
        int left = int.Parse(Play.Find<UnityEngine.UI.Text>("BlockCount").text);
        Assert.InRange(left, 0, taken - 1);
        GameObject placed = Engine.Objects().First(go => go.activeSelf && go.GetComponent<CollisionDetect>() != null && Vector3.Distance(go.transform.position, new Vector3(empty.x, empty.y, -3)) < 1.5f);
        Assert.True(placed.GetComponent<CollisionDetect>().bSurface);
        Brush(own + new Vector3(0, 45, 0));
        Assert.Contains("text BlockCount: " + left, Play.Show());
    }
}
