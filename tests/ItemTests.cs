/*
 * Enters the level and checks the key, chest and fish items. Timed key presses walk the penguin at
 * about three units a second, and their lengths decide where it stops.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ItemTests
{
    private static Player Player => Play.Get<Player>("Penguin");

    /// <summary>
    /// Only active Fish objects left of x = 12 count as loose.
    /// </summary>
    private static GameObject[] LooseFish() => World.Objects.Where(go => go.name == "Fish" && go.activeInHierarchy && go.transform.position.x < 12f).ToArray();

    [Fact]
    public void KeyOpensTheChestWhoseFishCanBeCollectedAndSpat()
    {
        Play.Enter("StartButton");
        // About 2.3 s right reaches the chest; pressing G without a key leaves it on chest_0.
        Play.Do("press D", "wait 2.3", "release D", "wait 0.1", "press G", "wait 0.1", "release G", "wait 0.1");
        Assert.Equal("chest_0", Play.Get<SpriteRenderer>("Chest").sprite.name);

        Play.Do("press A", "wait 3.4", "release A", "wait 0.1");
        Assert.Equal(1, Player.KeyCount);
        Assert.Null(Play.Get("Key"));

        Play.Do("press D", "wait 3.3", "release D", "wait 0.1");
        // Clears the printed output so the chest sound is looked for only in what the next press
        // prints.
        Play.Printed();
        Play.Do("press G", "wait 0.1", "release G");
        Assert.Equal(0, Player.KeyCount);
        Assert.Equal("chest_1", Play.Get<SpriteRenderer>("Chest").sprite.name);
        Assert.Contains("audio: TresureBoxOpen 3D at (7, 0.5)", Play.Printed());
        Assert.InRange(LooseFish().Length, 2, 3);

        // Two seconds let the fish settle before WalkTo visits each one and collects it.
        Play.Do("wait 2");
        foreach (GameObject fish in LooseFish())
            Play.WalkTo(fish.transform.position.x);
        Assert.Empty(LooseFish());
        int count = Player.FishCount;
        Assert.InRange(count, 2, 3);
        Assert.Equal($" X {count}", Play.Get<TextMeshProUGUI>("FishCount").text);

        Play.Do("press C", "wait 0.1", "release C", "wait 1");
        Assert.Equal(count - 1, Player.FishCount);
        Assert.Equal($" X {count - 1}", Play.Get<TextMeshProUGUI>("FishCount").text);
        GameObject spat = Assert.Single(LooseFish());
        Assert.True(spat.GetComponent<Fish>().IsSpit);
    }

    [Fact]
    public void SpittingWithNoFishDoesNothing()
    {
        Play.Enter("StartButton");
        Play.Do("press C", "wait 0.1", "release C", "wait 0.5");
        Assert.Equal(0, Player.FishCount);
        Assert.Empty(LooseFish());
    }
}
