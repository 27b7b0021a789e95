/*
 * Drives sound effects through SoundEvent and the AnimationSound component, then checks which of
 * the six SFX speaker sources are playing and what was printed. The first test covers the choice
 * between 2D and 3D playback, a one-shot that must not overlap itself, and running out of free
 * speakers. The second sends animation messages to a door and expects only real sound data to be
 * played. Each test starts with Play.Boot.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneBuilder;

public class SoundTests
{
    /// <summary>
    /// Returns the playing sources in speaker order, SFXSpeaker0 through SFXSpeaker5, so the tests
    /// can index the result.
    /// </summary>
    private static AudioSource[] Playing(string clip) =>
        Enumerable.Range(0, 6).Select(i => Play.Get<AudioSource>($"SFXSpeaker{i}")).Where(s => s.isPlaying && s.clip.name == clip).ToArray();

    [Fact]
    public void EffectsGoToFreeSpeakersIn2DOr3DAndOneShotsDoNotStack()
    {
        Play.Boot();
        // The trailing true asks for 3D playback with the speaker moved to the position. The
        // asserts below expect this earlier request to land on a lower-numbered speaker.
        SoundEvent.SendPlaySFXSound(EGameSoundType.ItemGet, new Vector3(3f, 4f), true);
        SoundEvent.SendPlaySFXSound(EGameSoundType.ItemGet, new Vector3(3f, 4f));
        AudioSource[] items = Playing("ItemGet");
        Assert.Equal(2, items.Length);
        Assert.Equal(1f, items[0].spatialBlend);
        Assert.Equal(new Vector3(3f, 4f), items[0].transform.position);
        Assert.Equal(0f, items[1].spatialBlend);

        SoundEvent.SendPlaySFXSound(EGameSoundType.SealCrying, Vector3.zero);
        // A repeated SealCrying, whether sent at once or 0.6 seconds later, must leave just one
        // speaker playing it.
        SoundEvent.SendPlaySFXSound(EGameSoundType.SealCrying, Vector3.zero);
        Assert.Single(Playing("SealCrying"));
        Play.Do("wait 0.6");
        SoundEvent.SendPlaySFXSound(EGameSoundType.SealCrying, Vector3.zero);
        Assert.Single(Playing("SealCrying"));
        Assert.Contains("audio: ItemGet 3D at (3, 4)", Play.Printed());

        for (int i = 0; i < 6; i++)
            SoundEvent.SendPlaySFXSound(EGameSoundType.BoxBroken, Vector3.zero);
        // Only five of the six requests are expected to find a speaker.
        Assert.Equal(5, Playing("BoxBroken").Length);
    }

    [Fact]
    public void AnimationEventPlaysItsDataSound()
    {
        Play.Boot();
        GameObject door = Root("Door", 2f, 1f);
        door.AddComponent<AnimationSound>();
        Activate(door);
        AnimationSoundData data = ScriptableObject.CreateInstance<AnimationSoundData>();
        data.soundType = EGameSoundType.DoorOpen;
        data.speakerMove = true;
        // Clears earlier output so that the exact match below sees only the door's sound.
        Play.Printed();

        // A Sprite is not sound data and must print nothing. The data asset's 3D playback is
        // placed at the door's (2, 1).
        door.SendMessage("PlaySound", new Sprite("not sound data"));
        door.SendMessage("PlaySound", data);
        Assert.Equal("audio: DoorOpen 3D at (2, 1)\n", Play.Printed().Replace("\r", ""));
    }
}
