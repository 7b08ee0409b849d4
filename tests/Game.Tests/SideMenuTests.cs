/*
 * Two tests drive the side menu through Play's typed commands once the bases have landed, then
 * read SideMenuManager's money and layer, TeamManager's spawn-select flag, the Launch button and
 * the objects Engine lists. Each calls Play.Start without a folder, so each begins with fresh
 * PlayerPrefs and reset statics.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The side menu charges and refunds, greys what cannot be paid for, stacks notifications and rolls the money.
public class SideMenuTests
{
    static int Count(string name) { return Engine.Objects().Count(go => go.name == name); }

    [Fact]
    public void ItemsAreChargedAndRefundedAndTheUnaffordableGreyed()
    {
        Play.Start(level: 3);
        Play.StartSinglePlayer(true);
        // Fourteen seconds covers the start's help pop-ups and the landing; opening the rocket
        // menu brings up its own help pop-up, dismissed here.
        Play.Do("wait 14", "click Rocket", "wait 1", "click HelpButton");
        Assert.Equal(2, SideMenuManager.iSideMenuLayer);

        Play.Do("click Bomber");
        Assert.Equal(1000000f - 500, SideMenuManager.fMoney);
        Assert.Contains("text Amount: - £500", Play.Show());
        Assert.Equal(new[] { "Bomb", "Nuclear Bomb", "Blackhole", "Cluster", "Laser" },
            Engine.Objects().Where(go => go.name == "CustomItem(Clone)").Select(go => go.GetComponent<CustRocket>().sName).ToArray());
        // Charges add up: 500 for Bomber plus 2000 more leaves 1000000 - 2500.
        Play.Do("click Nuclear Bomb");
        Assert.Equal(1000000f - 2500, SideMenuManager.fMoney);
        Assert.True(TeamManager.bSpawnSelect);
        // Picking Blackhole refunds Nuclear Bomb, yet the total stays 2500 down, so Blackhole's
        // charge equals that refund.
        Play.Do("click Blackhole");
        Assert.Equal(1000000f - 2500, SideMenuManager.fMoney);
        Assert.Contains("text Notification(Clone): Refunded: Nuclear Bomb", Play.Show());
        // CrossButton undoes both charges, restoring the full 1000000 and ending spawn selection.
        Play.Do("wait 1.5", "click HelpButton", "click CrossButton");
        Assert.Equal(1000000f, SideMenuManager.fMoney);
        Assert.False(TeamManager.bSpawnSelect);
        Assert.Contains("text Notification(Clone): Refunded", Play.Show());

        // Notifications stack to six at most and leave one every two seconds.
        for (int i = 0; i < 4; i++) Play.Do("click Rocket", "click Missile", "click CrossButton");
        Assert.Equal(6, Count("Notification(Clone)"));
        Play.Do("wait 2.1");
        Assert.Equal(5, Count("Notification(Clone)"));

        // The money display rolls to a new total.
        SideMenuManager.ChangeMoney(-(SideMenuManager.fMoney - 700));
        // ChangeMoney was given the difference, so the total becomes exactly 700; after 0.2 s the
        // display is still rolling toward it.
        Play.Do("wait 0.2");
        Assert.DoesNotContain("text Money: £700k", Play.Show());
        Play.Do("wait 14");
        Assert.Contains("text Money: £700k", Play.Show());

        Play.Do("click Rocket");
        BaseRocket[] items = Engine.Objects().Where(go => go.name == "RocketItem(Clone)").Select(go => go.GetComponent<BaseRocket>()).ToArray();
        // At 700 the first two rocket items stay clickable and the third is disabled with its cost
        // tinted red; only the red channel is compared.
        Assert.Equal(new[] { true, true, false }, items.Select(r => r.GetComponent<Button>().interactable).ToArray());
        Assert.Equal(new Color(1f, 0.545f, 0.545f).r, items[2].cost.color.r);
    }

    [Fact]
    public void ACancelRefundsWhatWasChargedAndLaunchIsOffWhenNothingLaunchableIsChosen()
    {
        Play.Start();
        Play.StartSinglePlayer(true);
        Play.Do("wait 14", "click Rocket", "wait 1", "click HelpButton");
        float before = SideMenuManager.fMoney;
        // Each cancel refunds what the Lander and its payload charged, so money returns to the
        // value read before.
        Play.Do("click Lander", "click Money", "click CrossButton");
        Assert.Equal(before, SideMenuManager.fMoney);
        Play.Do("click Rocket", "click Lander", "click Base", "click CrossButton");
        Assert.Equal(before, SideMenuManager.fMoney);

        Button launch = Play.Find<Button>("Launch");
        // Launch stays off with only the Bomber opened, and again after its Bomb is chosen and
        // Selected clicked.
        Play.Do("click Rocket", "click Missile", "click CrossButton", "click Rocket", "click Bomber");
        Assert.False(launch.interactable);
        Play.Do("click Bomb", "click Selected");
        Assert.False(launch.interactable);
    }
}
