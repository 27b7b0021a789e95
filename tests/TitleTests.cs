/*
 * Starts from the title screen and checks the scene loads behind the transition, the background
 * music changes and the play timer runs. Input is scripted as click and wait commands. The printed
 * audio and click lines count the sounds and show which clicks were refused.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    [Fact]
    public void StartLoadsEglooBehindTheTransitionThenStartsTheTimer()
    {
        Play.Boot();
        AudioSource music = Play.Get<AudioSource>("BGMSpeaker");
        Assert.Equal("MainBGM", music.clip.name);
        Play.Printed();

        // The second click must be refused because the first one disabled both buttons. Because of
        // this, only one SceneTransition sound plays.
        Play.Do("click StartButton", "click StartButton");
        Assert.False(Play.Get<Button>("StartButton").interactable);
        Assert.False(Play.Get<Button>("TutorialButton").interactable);
        Assert.False(music.isPlaying);
        string printed = Play.Printed();
        Assert.Contains("audio: ButtonClick 2D", printed);
        Assert.Equal(1, Play.Count(printed, "audio: SceneTransition"));
        Assert.Contains("click: no active button StartButton", printed);

        // The game is still in Main at 10 seconds and in Egloo by 12. The timer starts only once
        // loading ends, so it reads 0.1 to 1.5 seconds.
        Play.Do("wait 10");
        Assert.Equal("Main", Play.Scene);
        Play.Do("wait 2");
        Assert.Equal("Egloo", Play.Scene);
        Assert.Equal("GameBGM", music.clip.name);
        Assert.True(music.isPlaying);
        float playTime = UnityEngine.Object.FindFirstObjectByType<GameManager>().PlayTime;
        Assert.InRange(playTime, 0.1f, 1.5f);
        Assert.Equal(1, Play.Get<CinemachineConfiner2D>("Camera").CacheRebuilds);

        Play.Do("wait 1");
        // One more second adds 1 to PlayTime, to two decimal places.
        Assert.Equal(playTime + 1f, UnityEngine.Object.FindFirstObjectByType<GameManager>().PlayTime, 2);
    }

    [Fact]
    public void ALoadRequestedDuringAnotherOneReplacesIt()
    {
        Play.Boot();
        int starts = 0;
        // GameStart is static, so this handler is removed before the asserts and does not leak
        // into later tests.
        System.Action<bool> count = _ => starts++;
        GameEvent.GameStart += count;
        Play.Do("click StartButton", "wait 1");
        // A Tutorial load is requested one second into the Egloo load. Only one GameStart may
        // follow, and the game must end in Tutorial with no load still running.
        LoadEvent.SendLoadScene(ESceneType.Tutorial);
        Play.Do("wait 12");
        GameEvent.GameStart -= count;
        Assert.Equal(1, starts);
        Assert.Equal("Tutorial", Play.Scene);
        Assert.Equal(ESceneType.Tutorial, LoadManager.Instance.CurrentScene);
        Assert.False(LoadManager.Instance.IsLoading);
    }

    [Fact]
    public void TutorialButtonLoadsTheTutorialWithItsMusic()
    {
        Play.Enter("TutorialButton");
        Assert.Equal("Tutorial", Play.Scene);
        Assert.Equal("TutorialBGM", Play.Get<AudioSource>("BGMSpeaker").clip.name);
        Assert.Null(Play.Get("Title"));
    }
}
