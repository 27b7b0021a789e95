using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.Universal;
using static SceneBuilder;

/// <summary>
/// Scene Main: the title and the managers that stay across scenes, their parts as their children.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Clips are made at 1000 samples a second, so a 60 s music clip holds 60000 samples and any
    /// other 0.5 s clip holds 500.
    /// </summary>
    private const int Frequency = 1000;

    public static void Build()
    {
        GameObject sound = Root("SoundManager");
        // The array is sized by the Count entry and indexed by casting back, so the enum's values
        // must run from 0 to Count - 1 with Count last; entry i always holds type i.
        var sounds = new Sound[(int)EGameSoundType.Count];
        for (int i = 0; i < sounds.Length; i++)
        {
            var type = (EGameSoundType)i;
            bool isMusic = type == EGameSoundType.MainBGM || type == EGameSoundType.GameBGM || type == EGameSoundType.TutorialBGM;
            sounds[i] = new Sound
            {
                soundType = type,
                clip = AudioClip.Create(type.ToString(), (int)((isMusic ? 60 : 0.5f) * Frequency), 1, Frequency, false),
                volume = 1f,
                pitch = 1f,
                isOneShot = type == EGameSoundType.PenguinLanding || type == EGameSoundType.PenguinJumpDown || type == EGameSoundType.SealCrying
            };
        }
        SoundData soundData = ScriptableObject.CreateInstance<SoundData>();
        soundData.sounds = sounds;
        AudioSource music = Child(sound, "BGMSpeaker").AddComponent<AudioSource>();
        // Only the music speaker loops.
        music.loop = true;
        var speakers = new AudioSource[6];
        for (int i = 0; i < speakers.Length; i++)
            speakers[i] = Child(sound, $"SFXSpeaker{i}").AddComponent<AudioSource>();
        Add<SoundManager>(sound, ("soundData", soundData), ("audioMixer", new AudioMixer { name = "AudioMixer" }),
                          ("backgroundSpeaker", music), ("effectSpeakers", speakers));

        GameObject setting = Root("SettingManager");
        GameObject panel = Child(setting, "SettingPanel");
        panel.SetActive(false);
        // Each text starts at 100, matching the 100 passed to its slider.
        Add<SettingManager>(setting, ("settingPanel", panel), ("closeBtn", Button(panel, "CloseButton")),
                            ("backGroundSoundSlider", Slider(panel, "BGMSlider", 100f, 100f)), ("backGroundSoundTxt", Text(panel, "BGMText", "100")),
                            ("effectSoundSlider", Slider(panel, "SFXSlider", 100f, 100f)), ("effectSoundTxt", Text(panel, "SFXText", "100")),
                            ("brightnessSlider", Slider(panel, "BrightnessSlider", 100f, 100f)), ("brightnessTxt", Text(panel, "BrightnessText", "100")),
                            ("englishBtn", Button(panel, "EnglishButton")), ("koreanBtn", Button(panel, "KoreanButton")),
                            ("lobbyBtn", Button(panel, "LobbyButton")), ("gameExitBtn", Button(panel, "ExitButton")));

        GameObject load = Root("LoadManager");
        Add<LoadManager>(load, ("loadingAnimator", Animator(Child(load, "Loading"))), ("objAnimator", Animator(Child(load, "Transition"))));

        GameObject game = Root("GameManager");
        Add<GameManager>(game, ("globalLight", Child(game, "GlobalLight").AddComponent<Light2D>()));

        GameObject title = Root("Title");
        Add<TitleManager>(title, ("startButton", Button(title, "StartButton")), ("tutorialButton", Button(title, "TutorialButton")),
                          ("settingButton", Button(title, "SettingButton")));

        Activate(sound, setting, load, game, title);
    }
}
