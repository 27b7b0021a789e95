/*
 * Enters the level through Play for each test and checks how enemies, hazards and the detection
 * gauge react to the penguin. Tests move the penguin with Play.Place or typed key and wait
 * commands. They read results from scene objects, animator flags, sprite names and the audio lines
 * the game prints. GameEvent.SendOnDetected raises the gauge by one point per call (two calls then
 * six give 8), so gauge levels can be reached without staging a sighting.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a freshly booted game
    /// and a level entered with the start button.
    /// </summary>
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
        // Two fish in hand before the hit make the drop visible: the count falls to 0 and two spat
        // Fish objects appear.
        Play.Get<Player>("Penguin").FishCount = 2;
        Play.Place(-10f);
        Play.Do("wait 0.1");
        Assert.Equal(0f, Play.Get<Image>("Heart2").fillAmount);
        Assert.Equal(1f, Play.Get<Image>("Heart1").fillAmount);
        Assert.Equal(0, Play.Get<Player>("Penguin").FishCount);
        Assert.Equal(2, World.Objects.Count(go => go.name == "Fish" && go.activeInHierarchy && go.GetComponent<Fish>().IsSpit));
        Assert.Equal(LayerMask.NameToLayer("Attacked"), Penguin.layer);
        Play.Do("wait 0.3");
        // With precision 1 the positions are compared after rounding to one decimal, so this
        // passes only once the knockback has moved the penguin off -10.
        Assert.NotEqual(-10f, Penguin.transform.position.x, 1);

        // Three more touches, 1.5 s apart, take the remaining health; the final 1.6 s wait leaves
        // time for the death sprite, the game-over panel and the GameOver sound.
        Play.Place(-10f);
        Play.Do("wait 1.5");
        Play.Place(-10f);
        Play.Do("wait 1.5");
        Play.Place(-10f);
        Play.Do("wait 1.6");
        Assert.Equal("penguin_die_1", Penguin.GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(Play.Get("GameOverPanel"));
        Assert.Contains("audio: GameOver 2D", Play.Printed());

        // After both clicks and the 12 s load, the scene is Egloo again with the second heart
        // full.
        Play.Do("click RetryButton", "click GameOverLobbyButton", "wait 12");
        Assert.Equal("Egloo", Play.Scene);
        Assert.Equal(1f, Play.Get<Image>("Heart2").fillAmount);
    }

    [Fact]
    public void GuardCriesChasesLosesThePenguinThenWalksBackToItsPost()
    {
        GameObject guard = Play.Get("GuardSeal");
        // The guard stands at -10, so a penguin three units to its right is seen within 0.3 s: the
        // cry plays at the guard's spot, the alert icon shows, the camera shakes at gain 1, the
        // gauge reaches 1 and the thumbnail turns angry.
        Play.Place(-7f);
        Play.Do("wait 0.3");
        Assert.Contains("audio: SealCrying 3D at (-10, 0.4)", Play.Printed());
        Assert.True(Play.Get("AlertIcon").activeSelf);
        Assert.Equal(1f, Play.Get<CinemachineBasicMultiChannelPerlin>("Camera").AmplitudeGain);
        Assert.Equal(1f, Play.Get<Slider>("GaugeSlider").value);
        Assert.Equal("thumbnail_angry", Play.Get<Image>("Thumbnail").sprite.name);

        // Running right for 1.5 s draws the angry guard past -9.5 while its child animator has
        // stopped shouting.
        Play.Do("press D", "wait 1.5");
        Assert.True(guard.transform.position.x > -9.5f);
        Assert.True(guard.GetComponent<Animator>().GetBool("angry"));
        Assert.False(guard.transform.GetChild(0).GetComponent<Animator>().GetBool("shout"));
        Play.Do("wait 0.5");
        // Half a second later an outline sprite shows on the penguin's left with a partial alpha.
        SpriteRenderer outline = Play.Get<SpriteRenderer>("PlayerOutline");
        Assert.True(outline.enabled);
        Assert.InRange(outline.color.a, 0.1f, 0.9f);
        Assert.True(outline.transform.position.x < Penguin.transform.position.x);

        // Six seconds after the penguin stops, the outline is hidden and the guard is back at -10,
        // rounded to a whole number, calm and with flipX set. GameObject.Find skips inactive
        // objects, so Get returns null for the alert icon.
        Play.Do("wait 1", "release D", "wait 6");
        Assert.False(outline.enabled);
        Assert.Equal(-10f, guard.transform.position.x, 0);
        Assert.True(guard.GetComponent<SpriteRenderer>().flipX);
        Assert.False(guard.GetComponent<Animator>().GetBool("angry"));
        Assert.Null(Play.Get("AlertIcon"));
    }

    [Fact]
    public void GuardSeesThePenguinInFrontOfAWall()
    {
        // Moving the guard to 25 and the penguin to 28.5 places the penguin in front of a wall;
        // the cry heard at the guard's new spot shows the sighting.
        Play.Get("GuardSeal").transform.position = new Vector3(25f, 0.4f);
        Play.Place(28.5f);
        Play.Do("wait 0.3");
        Assert.Contains("audio: SealCrying 3D at (25, 0.4)", Play.Printed());
    }

    [Fact]
    public void ASecondDetectionDuringAShakeShakesForTheFullTimeAgain()
    {
        CinemachineBasicMultiChannelPerlin perlin = Play.Get<CinemachineBasicMultiChannelPerlin>("Camera");
        // The gain is still 1 at 0.2 s after the second detection and 0 at 0.4 s after it, which
        // checks that the second detection restarts the shake.
        Detections(1);
        Play.Do("wait 0.2");
        Detections(1);
        Play.Do("wait 0.2");
        Assert.Equal(1f, perlin.AmplitudeGain);
        Play.Do("wait 0.2");
        Assert.Equal(0f, perlin.AmplitudeGain);
    }

    [Fact]
    public void GuardThatFindsThePenguinAgainBeforeGivingUpChasesItAgain()
    {
        // Standard error goes to a buffer so the last assertion can require that the re-chase
        // printed nothing there.
        var errors = new StringWriter();
        Console.SetError(errors);
        GameObject guard = Play.Get("GuardSeal");
        Play.Place(-7f);
        Play.Do("wait 0.3", "press D", "wait 2");
        Assert.True(Play.Get<SpriteRenderer>("PlayerOutline").enabled);

        // Turning back left for 0.5 s lets the guard find the penguin again before giving up; 1.2
        // s later it is still angry and has chased right of -5.
        Play.Do("release D", "press A", "wait 0.5", "release A", "wait 1.2");
        Assert.True(guard.GetComponent<Animator>().GetBool("angry"));
        Assert.True(guard.transform.position.x > -5f);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void SleeperWakesToFootstepsAndSleepsAgainWhenItFindsNobody()
    {
        GameObject sleeper = Play.Get("SleepingSeal");
        Play.Place(-23.6f);
        // A short walk left makes footsteps near the sleeping seal, and LeftShift then hides the
        // penguin; the suspicion icon appears as the seal wakes.
        Play.Do("press A", "wait 0.2", "release A", "wait 0.1", "press LeftShift", "wait 0.1");
        Assert.NotNull(Play.Get("SuspicionIcon"));
        Play.Do("wait 0.5");
        Assert.False(sleeper.GetComponent<Animator>().GetBool("sleep"));
        Assert.Equal(LayerMask.NameToLayer("Enemy"), sleeper.layer);
        Assert.False(sleeper.GetComponent<SpriteRenderer>().flipX);
        // Awake on the Enemy layer, the seal never cries, because the hidden penguin is not found.
        Assert.DoesNotContain("SealCrying", Play.Printed());

        // Four more seconds without a sighting put it back to sleep on the Ignore layer, and the
        // penguin has lost no health.
        Play.Do("wait 4");
        Assert.True(sleeper.GetComponent<Animator>().GetBool("sleep"));
        Assert.Equal(LayerMask.NameToLayer("Ignore"), sleeper.layer);
        Assert.Equal(1f, Play.Get<Image>("Heart2").fillAmount);
    }

    [Fact]
    public void LandingOnTheCrateBreaksItAndTheBottleAndTheSealTurnsToTheNoise()
    {
        Play.Place(-26.5f);
        // Running left from -26.5 and jumping lands the penguin on the crate at -28. The breaking
        // sounds, the faded crate and bottle, the disabled bottle collider and a fish left of -26
        // all follow from that landing.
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

    [Fact]
    public void FurSealComesOutAtTheThirdLevelAndGoesBackBelowIt()
    {
        // Six detections bring the gauge to 6, the third level. The fur seal appears at the door
        // at -31, the door opens and its sound plays.
        Detections(6);
        GameObject furSeal = Play.Get("FurSeal");
        Assert.NotNull(furSeal);
        Assert.Equal(-31f, furSeal.transform.position.x);
        Assert.Equal("door_open", Play.Get<SpriteRenderer>("Door").sprite.name);
        Assert.Contains("audio: DoorOpen 3D at (-31, 1)", Play.Printed());

        // The door closes 2.5 s later, and 1.5 s after that the seal has walked away from -31.
        Play.Do("wait 2.5");
        Assert.Equal("door_close", Play.Get<SpriteRenderer>("Door").sprite.name);
        Assert.Contains("audio: DoorClose 3D at (-31, 1)", Play.Printed());
        Play.Do("wait 1.5");
        Assert.NotEqual(-31f, furSeal.transform.position.x, 1);

        // At 8 s the gauge has dropped one point to 5, and by 10 s the seal is inactive and back
        // at -31.
        Play.Do("wait 4");
        Assert.Equal(5f, Play.Get<Slider>("GaugeSlider").value);
        Play.Do("wait 2");
        Assert.False(furSeal.activeSelf);
        Assert.Equal(-31f, furSeal.transform.position.x, 0);
    }

    [Fact]
    public void FurSealAndItsScanCalmDownAfterLosingThePenguin()
    {
        Detections(6);
        GameObject furSeal = Play.Get("FurSeal");
        Animator scan = furSeal.transform.GetChild(0).GetComponent<Animator>();
        // At -32.8 the penguin is close enough for the scan to turn angry within 0.1 s. Moved far
        // right to 2, it leaves both seal and scan calm after 3.5 s.
        Play.Place(-32.8f);
        Play.Do("wait 0.1");
        Assert.True(scan.GetBool("angry"));

        Play.Place(2f);
        Play.Do("wait 3.5");
        Assert.False(furSeal.GetComponent<Animator>().GetBool("angry"));
        Assert.False(scan.GetBool("angry"));
    }

    [Fact]
    public void DoorThatLetsTheFurSealOutAgainStaysOpenForItsFullTime()
    {
        Detections(6);
        GameObject furSeal = Play.Get("FurSeal");
        // Waits in 0.02 s steps, at most 1000 steps or 20 s, until the fur seal has gone back
        // inside.
        for (int i = 0; i < 1000 && furSeal.activeSelf; i++)
            Play.Do("wait 0.02");
        Assert.False(furSeal.activeSelf);

        Play.Do("wait 1");
        // One detection a second later brings it straight out again; the door is then still open
        // at 1.5 s and closed by 2.1 s.
        Detections(1);
        Assert.True(furSeal.activeSelf);
        Play.Do("wait 1.5");
        Assert.Equal("door_open", Play.Get<SpriteRenderer>("Door").sprite.name);
        Play.Do("wait 0.6");
        Assert.Equal("door_close", Play.Get<SpriteRenderer>("Door").sprite.name);
    }

    [Fact]
    public void KillerWhaleTurnsAtTheWallsAndChargesWhenItSeesThePenguin()
    {
        GameObject whale = Play.Get("KillerWhale");
        bool facing = whale.GetComponent<SpriteRenderer>().flipX;
        int turns = 0;
        // Samples for 4 s: the whale must stay between -41 and -35 and turn at least twice,
        // patrolling at 2 units a second.
        for (int i = 0; i < 200; i++)
        {
            Play.Do("wait 0.02");
            Assert.InRange(whale.transform.position.x, -41f, -35f);
            if (whale.GetComponent<SpriteRenderer>().flipX != facing)
            {
                facing = !facing;
                turns++;
            }
        }
        Assert.True(turns >= 2);
        Assert.Equal(2f, Mathf.Abs(whale.GetComponent<Rigidbody2D>().linearVelocity.x), 2);

        // The test treats flipX as facing right, so the penguin is placed 2.5 units ahead at depth
        // -3; 0.04 s later the whale charges at 3.7 units a second.
        Play.Place(whale.transform.position.x + (facing ? 2.5f : -2.5f), -3f);
        Play.Do("wait 0.04");
        Assert.Equal(3.7f, Mathf.Abs(whale.GetComponent<Rigidbody2D>().linearVelocity.x), 2);
    }

    [Fact]
    public void KillerWhaleThatSeesThePenguinAgainKeepsCharging()
    {
        GameObject whale = Play.Get("KillerWhale");
        // Reflection shortens trackingTime to 0.2 s, so the 15 steps of 0.02 s below outlast one
        // tracking period.
        Play.Field<KillerWhaleData>(whale.GetComponent<KillerWhale>(), "killerWhaleData").trackingTime = 0.2f;
        whale.transform.position = new Vector3(-38f, -3f);
        float ahead = whale.GetComponent<SpriteRenderer>().flipX ? 2.5f : -2.5f;
        Play.Place(-38f + ahead, -3f);
        Play.Do("wait 0.04");
        Play.Place(-38f - ahead, -3f);
        Play.Do("wait 0.04");
        for (int i = 0; i < 15; i++)
        {
            Play.Place(whale.transform.position.x + ahead, -3f);
            Play.Do("wait 0.02");
            Assert.True(whale.GetComponent<Animator>().GetBool("attack"));
        }
    }

    [Fact]
    public void JellyFishRisesInSpurtsReadiesStrikesAndRests()
    {
        GameObject jelly = Play.Get("JellyFish");
        float low = float.MaxValue, high = float.MinValue;
        // Over 2 s the jellyfish must move more than 0.5 units up and down.
        for (int i = 0; i < 100; i++)
        {
            Play.Do("wait 0.02");
            low = System.Math.Min(low, jelly.transform.position.y);
            high = System.Math.Max(high, jelly.transform.position.y);
        }
        Assert.True(high - low > 0.5f);

        // From the penguin at (-34.9, -5.6), the jellyfish readies within 0.1 s and faces right.
        // It strikes 0.5 s later through its right collider, emptying the second heart. The strike
        // ends after another 0.5 s, and it rests a second later.
        Play.Place(-34.9f, -5.6f);
        Play.Do("wait 0.1");
        Animator animator = jelly.GetComponent<Animator>();
        Assert.True(animator.GetBool("ready"));
        Assert.True(jelly.GetComponent<SpriteRenderer>().flipX);
        Play.Do("wait 0.5");
        Assert.True(animator.GetBool("attack"));
        Assert.True(Play.Get<BoxCollider2D>("RightAttackCollider").enabled);
        Assert.Equal(0f, Play.Get<Image>("Heart2").fillAmount);
        Play.Do("wait 0.5");
        Assert.False(animator.GetBool("attack"));
        Assert.False(Play.Get<BoxCollider2D>("RightAttackCollider").enabled);
        Play.Do("wait 1");
        Assert.False(animator.GetBool("ready"));
    }

    [Fact]
    public void OctopusInksAndSlowsThePenguinOnlyFromTheSecondLevel()
    {
        Player player = Play.Get<Player>("Penguin");
        // At gauge level 0 the octopus stays invisible and no ink appears.
        Play.Place(-40.5f, -5.6f);
        Play.Do("wait 0.5");
        Assert.Equal(0f, Play.Get<SpriteRenderer>("Octopus").color.a);
        Assert.Null(Play.Get("Ink"));

        // Four detections reach the second level: the octopus shows, inks the penguin and slows
        // its animator to 0.3.
        Detections(4);
        Play.Do("wait 0.1");
        Assert.Equal(1f, Play.Get<SpriteRenderer>("Octopus").color.a);
        Assert.Contains("audio: OctopusInk 3D at (-40.5, -5.6)", Play.Printed());
        Assert.True(player.AttackedInk);
        Assert.Equal(0.3f, Penguin.GetComponent<Animator>().speed);
        // The ink is about half faded 3.6 s after the hit and gone 7.6 s after, with the slowdown
        // cleared.
        Play.Do("wait 3.5");
        Assert.InRange(Play.Get<Image>("Ink").color.a, 0.4f, 0.6f);
        Play.Do("wait 4");
        Assert.Equal(0f, Play.Get<Image>("Ink").color.a);
        Assert.False(player.AttackedInk);
    }

    [Fact]
    public void GaugeLevelsBringTheirEffectsAndFadeOneStepAtATime()
    {
        Seal sleeper = Play.Get<Seal>("SleepingSeal");
        Play.Place(25f);
        // Two detections already set the sleeper's upgrade flag, read by reflection. Six more give
        // a gauge of 8, an awake sleeper facing right, a visible octopus and the fur seal.
        Detections(2);
        Assert.True(Play.Field<bool>(sleeper, "upgrade"));
        Detections(6);
        Assert.Equal(8f, Play.Get<Slider>("GaugeSlider").value);
        Assert.False(sleeper.Sleep);
        Assert.True(Play.Get<SpriteRenderer>("SleepingSeal").flipX);
        Assert.Equal(1f, Play.Get<SpriteRenderer>("Octopus").color.a);
        Assert.NotNull(Play.Get("FurSeal"));
        Play.Do("wait 0.5");
        Assert.True(Play.Get<Rigidbody2D>("SleepingSeal").linearVelocity.x > 2.9f);

        // The gauge falls one point about every 6 s. It reads 7 after 6.5 s and 3 after 24 s more,
        // with the octopus and fur seal gone but the upgrade kept. After 12 s more it reads 1 and
        // the upgrade is cleared.
        Play.Do("wait 6");
        Assert.Equal(7f, Play.Get<Slider>("GaugeSlider").value);
        Assert.Equal("thumbnail_normal", Play.Get<Image>("Thumbnail").sprite.name);
        Play.Do("wait 24");
        Assert.Equal(3f, Play.Get<Slider>("GaugeSlider").value);
        Assert.Equal(0f, Play.Get<SpriteRenderer>("Octopus").color.a);
        Assert.Null(Play.Get("FurSeal"));
        Assert.True(Play.Field<bool>(sleeper, "upgrade"));
        Play.Do("wait 12");
        Assert.Equal(1f, Play.Get<Slider>("GaugeSlider").value);
        Assert.False(Play.Field<bool>(sleeper, "upgrade"));
    }

    [Fact]
    public void ShoutButtonFlashesTheScanSpritesOfNearbyEnemiesAndObjectsUnlessHidden()
    {
        SpriteRenderer guard = Play.Get("GuardSeal").transform.GetChild(0).GetComponent<SpriteRenderer>();
        SpriteRenderer crate = Play.Get("Crate").transform.GetChild(2).GetComponent<SpriteRenderer>();
        // At -12.5 the guard at -10 flashes to alpha 1 while the far crate stays at 0. The flash
        // is about half faded after 0.55 s and gone after 1.25 s.
        Play.Place(-12.5f);
        Play.Do("wait 0.1", "click ShoutButton");
        Assert.Equal(1f, guard.color.a);
        Assert.Equal(0f, crate.color.a);
        Play.Do("wait 0.55");
        Assert.InRange(guard.color.a, 0.4f, 0.6f);
        Play.Do("wait 0.7");
        Assert.True(guard.color.a <= 0.01f);

        Play.Place(-24.5f);
        // Near the crate, a shout while hiding flashes nothing. After LeftShift is released, the
        // same shout flashes the crate and leaves the far guard dark.
        Play.Do("wait 0.1", "press LeftShift", "wait 0.1", "click ShoutButton");
        Assert.Equal(0f, crate.color.a);
        Play.Do("release LeftShift", "wait 0.1", "click ShoutButton");
        Assert.Equal(1f, crate.color.a);
        Assert.True(guard.color.a <= 0.01f);
    }
}
