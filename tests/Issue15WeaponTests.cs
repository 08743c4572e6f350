using System.Linq;
using UnityEngine;
using Xunit;

// Issue 15: the weapon kinds are chosen from the weapon menu, and in Zombies the starting weapons'
// ammo has a price.
public class Issue15WeaponTests : Play
{
    [Fact]
    public void NewKindsAreChosenFromTheMenuAndTheStartingRifleHasARestockPrice()
    {
        Boot();
        Run("point ServerBrowser", "down mouse0", "up mouse0", "click Create Server", "click Zombies", "click Create", "seconds 10",
            "click Marines", "seconds 1");
        Assert.True(Shows("M16") && Shows("M1014") && Shows("MSG90") && Shows("M79") && Shows("Riot Shield"));
        Run("click Equipment", "click C4", "seconds 3", "click Spawn", "seconds 1", "down Fire1", "frames 20", "up Fire1",
            "key O", "frames 1", "click Weapon Select", "frames 2");
        Assert.StartsWith("C4", Me().GetComponent<PlayerWeapons>().weapons[2].name);
        // Only the M4A1 has been fired: its rounds make the whole restock cost.
        string buy = GUI.screen.Select(d => d.Text).First(t => t != null && t.StartsWith("Purchase Ammo ($"));
        Assert.NotEqual("Purchase Ammo ($0)", buy);
        // Back in the menu, Player Upgrades lists the kinds as owned and the rest still locked.
        Run("click Disconnect", "seconds 3", "point PlayerUpgrade", "frames 1", "down mouse0", "up mouse0", "click Weapons");
        Assert.True(Shows("M16 - Owned") && Shows("Barrett .50 Cal - Locked"));
    }
}
