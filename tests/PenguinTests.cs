/*
 * Enters the level for each test and checks the penguin's movement, sounds, hiding and swimming
 * from timed key presses. The constructor subscribes to the static EnemyEvent.HearSound. Dispose,
 * which xUnit calls after each test, removes the handler, so no earlier instance keeps receiving
 * sounds. The heard field keeps the last loudness the enemies were told of, with -1 meaning
 * nothing since it was set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PenguinTests : IDisposable
{
    private float heard = -1f;

    public PenguinTests()
    {
        Play.Enter("StartButton");
        EnemyEvent.HearSound += Hear;
    }

    public void Dispose() => EnemyEvent.HearSound -= Hear;

    private void Hear(Vector2 position, float value, bool shout) => heard = value;

    private static GameObject Penguin => Play.Get("Penguin");

    [Fact]
    public void WalkTurnsAndIsHeardSlowWalkIsSilent()
    {
        Play.Do("press D", "wait 1");
        // One second of D covers about three units, the same pace Play.WalkTo assumes, and faces
        // the penguin right; walking is heard at loudness 4.
        Assert.InRange(Penguin.transform.position.x, 2.8f, 3.1f);
        Assert.True(Penguin.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(4f, heard);

        float walked = Penguin.transform.position.x;
        // Holding LeftControl halves the pace to about 1.5 units a second and sends loudness 0.
        Play.Do("press LeftControl", "wait 1");
        Assert.InRange(Penguin.transform.position.x - walked, 1.4f, 1.6f);
        Assert.Equal(0f, heard);
        Play.Do("release LeftControl", "release D", "press A", "wait 0.5", "release A", "wait 0.1");
        Assert.False(Penguin.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(0f, heard);
    }

    [Fact]
    public void JumpFallAndALoudLanding()
    {
        Play.Printed();
        Play.Do("press Space", "wait 0.5");
        Assert.True(Penguin.transform.position.y > 1.5f);
        Play.Do("release Space", "wait 1");
        string printed = Play.Printed();
        Assert.Contains("audio: PenguinJumpUp 2D", printed);
        Assert.Contains("audio: PenguinJumpDown 2D", printed);
        Assert.Contains("audio: PenguinLanding 2D", printed);
        Assert.Equal(0.4f, Penguin.transform.position.y, 2);
    }

    [Fact]
    public void LandingIsLoudForAMoment()
    {
        Play.Do("press Space", "wait 0.1", "release Space");
        float loudest = 0f;
        // Sampling every 0.02 s for 2 s catches the landing peak of 8, which is back to 0 by the
        // end.
        for (int i = 0; i < 100; i++)
        {
            Play.Do("wait 0.02");
            loudest = Math.Max(loudest, heard);
        }
        Assert.Equal(8f, loudest);
        Assert.Equal(0f, heard);
    }

    [Fact]
    public void SlideSlowsDownToAStop()
    {
        Play.Do("press D", "wait 0.5");
        Play.Printed();
        Play.Do("press S", "wait 0.5");
        Assert.Contains("audio: PenguinSliding 2D", Play.Printed());
        // Between 0.5 s and 1.5 s into the slide the penguin moves only 0.1 to 0.5 units, then not
        // at all; releasing S with D still held walks it on.
        float halfway = Penguin.transform.position.x;
        Play.Do("wait 1");
        float stopped = Penguin.transform.position.x;
        Play.Do("wait 0.5");
        Assert.InRange(stopped - halfway, 0.1f, 0.5f);
        Assert.Equal(stopped, Penguin.transform.position.x);
        Play.Do("release S", "wait 0.5");
        Assert.True(Penguin.transform.position.x > stopped + 1f);
    }

    [Fact]
    public void HidingWorksOnlyInAStealthZone()
    {
        Play.Do("press LeftShift", "wait 0.1", "release LeftShift", "wait 0.1");
        Assert.Equal(1f, Penguin.GetComponent<SpriteRenderer>().color.a);

        // LeftShift had no effect at the start. After 1.3 s to the right, hiding halves the alpha,
        // moves the penguin to the Attacked layer and sends no sound.
        Play.Do("press D", "wait 1.3", "release D", "wait 0.1", "press LeftShift", "wait 0.2");
        Assert.Equal(0.5f, Penguin.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(LayerMask.NameToLayer("Attacked"), Penguin.layer);
        heard = -1f;
        Play.Do("wait 0.2");
        Assert.Equal(-1f, heard);

        Play.Do("release LeftShift", "wait 0.1");
        Assert.Equal(1f, Penguin.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(LayerMask.NameToLayer("Player"), Penguin.layer);
    }

    [Fact]
    public void SwimmingDrainsTheAirThenHurtsAndLandRefillsIt()
    {
        GameObject[] air = Enumerable.Range(0, 3).Select(i => Play.Get("AirUI").transform.GetChild(i).gameObject).ToArray();
        // About 3.6 s right brings the penguin into water: three air icons show after 1 s, two
        // after 2 s and none after 5 s, and the second heart then drops to 0.8.
        Play.Do("press D", "wait 3.6", "release D", "wait 1");
        Assert.True(Penguin.GetComponent<Animator>().GetBool("swim"));
        Assert.Equal(3, air.Count(a => a.activeSelf));
        Play.Do("wait 1");
        Assert.Equal(2, air.Count(a => a.activeSelf));
        Play.Do("wait 3");
        Assert.Equal(0, air.Count(a => a.activeSelf));
        Assert.Equal(0.8f, Play.Get<Image>("Heart2").fillAmount, 2);

        float depth = Penguin.transform.position.y;
        Play.Do("press S", "wait 0.3", "release S");
        Assert.True(Penguin.transform.position.y < depth - 0.5f);
        Play.Do("press W", "press D", "wait 2", "release W", "wait 0.5", "release D", "wait 1");
        Assert.False(Penguin.GetComponent<Animator>().GetBool("swim"));
        Assert.Equal(0.4f, Penguin.transform.position.y, 2);
        Assert.InRange(air.Count(a => a.activeSelf), 1, 3);
        Play.Do("wait 4");
        Assert.Equal(0, air.Count(a => a.activeSelf));
    }
}
