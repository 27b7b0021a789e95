/*
 * Plays the whole tutorial from the title screen. The penguin is moved with WalkTo and with key
 * presses, and the test checks which of the eight quest texts is shown. It also reads the static
 * TutorialEvent.TutorialLevel. The tutorial goes through quests 0 to 7, then the ending, the
 * return to Main and a restart from quest 0.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    private static GameObject Penguin => Play.Get("Penguin");

    /// <summary>
    /// Single throws unless exactly one of Quest0 to Quest7 is enabled, so every call also checks
    /// that no two quests show at once.
    /// </summary>
    private static int ShownQuest() =>
        Enumerable.Range(0, 8).Single(i => Play.Get<TextMeshProUGUI>($"Quest{i}").enabled);

    [Fact]
    public void QuestsShowInTurnRestartAtTheSealAndEndInMain()
    {
        Play.Enter("TutorialButton");
        Assert.Equal(0, ShownQuest());
        // Walking right alone keeps quest 0. Walking back left is what moves it to quest 1.
        Play.WalkTo(3f);
        Play.Do("wait 1.2");
        Assert.Equal(0, ShownQuest());
        Play.WalkTo(-3f);
        Play.Do("wait 1.2");
        Assert.Equal(1, ShownQuest());
        Assert.NotNull(Play.Get("JumpMark"));

        Play.WalkTo(0f);
        Play.Do("press Space", "wait 0.1", "release Space", "wait 2.5");
        Assert.Equal(2, ShownQuest());
        Play.WalkTo(6f);
        Play.Do("wait 1");
        Assert.Equal(3, ShownQuest());
        Play.WalkTo(9f);
        Play.Do("press LeftShift", "wait 0.2", "release LeftShift", "wait 1.2");
        Assert.Equal(4, ShownQuest());

        Play.WalkTo(11.5f);
        Play.WalkTo(14f);
        Play.Do("press G", "wait 0.1", "release G", "wait 1.2");
        Assert.Equal(5, ShownQuest());
        Play.Do("wait 1");
        // ToArray takes the list before the walks start, so fish that change state while the loop
        // runs do not disturb it.
        foreach (GameObject fish in World.Objects.Where(go => go.name == "Fish" && go.activeInHierarchy).ToArray())
            Play.WalkTo(fish.transform.position.x);
        Play.WalkTo(9f);
        Play.Do("press LeftShift", "wait 0.2", "release LeftShift", "wait 1.2");
        // Dashing again after the fish leaves quest 5 in place. Only the C press moves it on to 6.
        Assert.Equal(5, ShownQuest());
        Play.Do("press C", "wait 0.1", "release C", "wait 1.2");
        Assert.Equal(6, ShownQuest());

        Play.WalkTo(19f);
        Play.Do("wait 1", "press S", "wait 1", "release S", "wait 1.2");
        Assert.Equal(7, ShownQuest());

        Play.Do("press W", "press D", "wait 2.5", "release W", "wait 1", "release D");
        Play.WalkTo(25f);
        Play.Do("wait 1");
        Assert.Equal("Tutorial", Play.Scene);
        // The walk to 25 is expected to stop near x = 23 while level 7 still holds.
        Assert.Equal(23f, Penguin.transform.position.x, 1);
        Assert.Equal(7, ShownQuest());
        Assert.Equal(7, TutorialEvent.TutorialLevel);

        // Holding LeftControl with D reaches the ending and resets the level to 0. After 16 more
        // seconds the game is back in Main.
        Play.Do("press LeftControl", "press D", "wait 10", "release D", "release LeftControl", "wait 0.6");
        Assert.True(Play.Get<TextMeshProUGUI>("EndingText").enabled);
        Assert.Equal(0, TutorialEvent.TutorialLevel);
        Play.Do("wait 16");
        Assert.Equal("Main", Play.Scene);

        // A new tutorial run starts again at quest 0, with the penguin at x = 0.
        Play.Do("click TutorialButton", "wait 12");
        Assert.Equal(0, ShownQuest());
        Assert.Equal(0f, Penguin.transform.position.x);
    }
}
