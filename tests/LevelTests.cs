/*
 * Enters the level and steers the penguin with timed runs and jumps to check the indoor and
 * outdoor swap at boundaries and the end-of-level panel.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LeavingABoundarySwapsIndoorsAndOutdoors()
    {
        Play.Enter("StartButton");
        // Running and a jump carry the penguin past the outdoor boundary; walking back left for
        // 2.5 s restores the outdoor scenery.
        Play.Do("press D", "wait 3.2", "press Space", "wait 0.1", "release Space", "wait 4");
        Assert.Null(Play.Get("Sky"));
        Assert.Null(Play.Get("OutdoorBoundary"));
        Assert.NotNull(Play.Get("IndoorBoundary"));

        Play.Do("release D", "press A", "wait 2.5", "release A", "wait 0.1");
        Assert.NotNull(Play.Get("Sky"));
        Assert.NotNull(Play.Get("Mountains"));
        Assert.Null(Play.Get("IndoorBoundary"));
    }

    [Fact]
    public void TheExitShowsPlayTimeAndFishThenLobbyLoadsMain()
    {
        Play.Enter("StartButton");
        Play.Do("press D", "wait 3.2", "press Space", "wait 0.1", "release Space", "wait 8", "release D", "wait 0.1");
        Assert.NotNull(Play.Get("GameEndPanel"));
        float playTime = UnityEngine.Object.FindFirstObjectByType<GameManager>().PlayTime;
        Assert.Equal($"Play Time: {playTime:F2}", Play.Get<TextMeshProUGUI>("PlayTimeText").text);
        Assert.Equal("X 1", Play.Get<TextMeshProUGUI>("GameEndFishText").text);

        // An unchanged PlayTime one second later shows the timer stopped when the panel appeared.
        Play.Do("wait 1");
        Assert.Equal(playTime, UnityEngine.Object.FindFirstObjectByType<GameManager>().PlayTime);
        Play.Do("click GameEndLobbyButton", "wait 12");
        Assert.Equal("Main", Play.Scene);
    }
}
