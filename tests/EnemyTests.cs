using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests
{
    public EnemyTests() => Play.Enter("StartButton");

    private static GameObject Penguin => Play.Get("Penguin");

    private static void Detections(int count)
    {
        for (int i = 0; i < count; i++)
            GameEvent.SendOnDetected();
    }

    [Fact]
    public void EnemyTouchCostsHeartsKnocksBackDropsFishAndKills()
    {
        Play.Get<Player>("Penguin").FishCount = 2;
        Play.Place(-10f);
        Play.Do("wait 0.1");
        Assert.Equal(0f, Play.Get<Image>("Heart2").fillAmount);
        Assert.Equal(1f, Play.Get<Image>("Heart1").fillAmount);
        Assert.Equal(0, Play.Get<Player>("Penguin").FishCount);
        Assert.Equal(2, World.Objects.Count(go => go.name == "Fish" && go.activeInHierarchy && go.GetComponent<Fish>().IsSpit));
        Assert.Equal(LayerMask.NameToLayer("Attacked"), Penguin.layer);
        Play.Do("wait 0.3");
        Assert.NotEqual(-10f, Penguin.transform.position.x, 1);

        Play.Place(-10f);
        Play.Do("wait 1.5");
        Play.Place(-10f);
        Play.Do("wait 1.5");
        Play.Place(-10f);
        Play.Do("wait 1.6");
        Assert.Equal("penguin_die_1", Penguin.GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(Play.Get("GameOverPanel"));
        Assert.Contains("audio: GameOver 2D", Play.Printed());

        Play.Do("click RetryButton", "click GameOverLobbyButton", "wait 12");
        Assert.Equal("Egloo", Play.Scene);
        Assert.Equal(1f, Play.Get<Image>("Heart2").fillAmount);
    }

    [Fact]
    public void GuardCriesChasesLosesThePenguinThenWalksBackToItsPost()
    {
        GameObject guard = Play.Get("GuardSeal");
        Play.Place(-7f);
        Play.Do("wait 0.3");
        Assert.Contains("audio: SealCrying 3D at (-10, 0.4)", Play.Printed());
        Assert.True(Play.Get("AlertIcon").activeSelf);
        Assert.Equal(1f, Play.Get<CinemachineBasicMultiChannelPerlin>("Camera").AmplitudeGain);
        Assert.Equal(1f, Play.Get<Slider>("GaugeSlider").value);
        Assert.Equal("thumbnail_angry", Play.Get<Image>("Thumbnail").sprite.name);

        Play.Do("press D", "wait 1.5");
        Assert.True(guard.transform.position.x > -9.5f);
        Assert.True(guard.GetComponent<Animator>().GetBool("angry"));
        Play.Do("wait 0.5");
        SpriteRenderer outline = Play.Get<SpriteRenderer>("PlayerOutline");
        Assert.True(outline.enabled);
        Assert.InRange(outline.color.a, 0.1f, 0.9f);
        Assert.True(outline.transform.position.x < Penguin.transform.position.x);

        Play.Do("wait 1", "release D", "wait 6");
        Assert.False(outline.enabled);
        Assert.Equal(-10f, guard.transform.position.x, 0);
        Assert.True(guard.GetComponent<SpriteRenderer>().flipX);
        Assert.False(guard.GetComponent<Animator>().GetBool("angry"));
        Assert.Null(Play.Get("AlertIcon"));
    }

    [Fact]
    public void SleeperWakesToFootstepsAndSleepsAgainWhenItFindsNobody()
    {
        GameObject sleeper = Play.Get("SleepingSeal");
        Play.Place(-23.6f);
        Play.Do("press A", "wait 0.2", "release A", "wait 0.1", "press LeftShift", "wait 0.1");
        Assert.NotNull(Play.Get("SuspicionIcon"));
        Play.Do("wait 0.5");
        Assert.False(sleeper.GetComponent<Animator>().GetBool("sleep"));
        Assert.Equal(LayerMask.NameToLayer("Enemy"), sleeper.layer);
        Assert.False(sleeper.GetComponent<SpriteRenderer>().flipX);
        Assert.DoesNotContain("SealCrying", Play.Printed());

        Play.Do("wait 4");
        Assert.True(sleeper.GetComponent<Animator>().GetBool("sleep"));
        Assert.Equal(LayerMask.NameToLayer("Ignore"), sleeper.layer);
        Assert.Equal(1f, Play.Get<Image>("Heart2").fillAmount);
    }

    [Fact]
    public void LandingOnTheCrateBreaksItAndTheBottleAndTheSealTurnsToTheNoise()
    {
        Play.Place(-26.5f);
        Play.Do("wait 0.1", "press A", "press Space", "wait 0.1", "release Space", "wait 0.3", "release A", "wait 2");
        string printed = Play.Printed();
        Assert.Contains("audio: BoxBroken 3D at (-28, 0.5)", printed);
        Assert.Contains("audio: GlassBroken 3D at (-28", printed);
        Assert.Equal(0f, Play.Get<SpriteRenderer>("Crate").color.a);
        Assert.Equal(0f, Play.Get<SpriteRenderer>("Bottle").color.a);
        Assert.False(Play.Get<BoxCollider2D>("BottleCollider").enabled);
        Assert.Contains(World.Objects, go => go.name == "Fish" && go.activeInHierarchy && go.transform.position.x < -26f);

        GameObject sleeper = Play.Get("SleepingSeal");
        Assert.False(sleeper.GetComponent<Animator>().GetBool("sleep"));
        Assert.False(sleeper.GetComponent<SpriteRenderer>().flipX);
    }
}
