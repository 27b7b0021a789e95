/*
 * Boots the host and drives the settings panel through clicks, key presses and slider commands. It
 * checks the panel state, the audio mixer, the global light, the locale and the lobby and exit
 * buttons. Panel reads the private settingPanel field of the SettingManager in the scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering.Universal;
using Xunit;

public class SettingTests
{
    private static GameObject Panel => Play.Field<GameObject>(Object.FindFirstObjectByType<SettingManager>(), "settingPanel");

    [Fact]
    public void PanelOpensClosesAndTogglesButIgnoresRequestsDuringALoad()
    {
        Play.Boot();
        Play.Do("click SettingButton");
        Assert.True(Panel.activeSelf);
        Play.Do("click CloseButton");
        Assert.False(Panel.activeSelf);
        Play.Do("press Escape", "wait 0.1", "release Escape", "wait 0.1");
        Assert.True(Panel.activeSelf);
        Play.Do("press Escape", "wait 0.1", "release Escape", "wait 0.1");
        Assert.False(Panel.activeSelf);

        // Escape held while the start button's load runs must not open the panel; once Egloo has
        // loaded, Escape opens it again.
        Play.Do("click StartButton", "press Escape", "wait 1", "release Escape", "wait 11");
        Assert.Equal("Egloo", Play.Scene);
        Assert.False(Panel.activeSelf);
        Play.Do("press Escape", "wait 0.1", "release Escape", "wait 0.1");
        Assert.True(Panel.activeSelf);
    }

    [Fact]
    public void VolumeSlidersSetTheMixerInDecibelsAndTheirLabels()
    {
        Play.Boot();
        AudioMixer mixer = Play.Field<AudioMixer>(Object.FindFirstObjectByType<SoundManager>(), "audioMixer");
        Play.Do("click SettingButton", "slide BGMSlider 50", "slide SFXSlider 0");

        Assert.True(mixer.GetFloat("BGMSoundVolume", out float music));
        // The expected values fit 20·log10(value / 100) dB: 50 gives 20·log10(0.5) ≈ -6.02, 100
        // gives 0, and 0 is held at -80.
        Assert.Equal(-6.02f, music, 2);
        Assert.True(mixer.GetFloat("SFXSoundVolume", out float effects));
        Assert.Equal(-80f, effects);
        Assert.Equal("50", Play.Get<TextMeshProUGUI>("BGMText").text);
        Assert.Equal("0", Play.Get<TextMeshProUGUI>("SFXText").text);

        Play.Do("slide SFXSlider 100");
        mixer.GetFloat("SFXSoundVolume", out effects);
        Assert.Equal(0f, effects);
    }

    [Fact]
    public void BrightnessTurnsTheGlobalLightGrey()
    {
        Play.Boot();
        Light2D light = Play.Get<Light2D>("GlobalLight");
        Assert.Equal(1f, light.color.r);
        Play.Do("click SettingButton", "slide BrightnessSlider 50");
        Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 1f }, new[] { light.color.r, light.color.g, light.color.b, light.color.a });
        Assert.Equal("50", Play.Get<TextMeshProUGUI>("BrightnessText").text);
    }

    [Fact]
    public void LanguageButtonsSelectTheirLocale()
    {
        Play.Boot();
        Play.Do("click SettingButton", "click KoreanButton");
        Assert.Equal("Korean", LocalizationSettings.SelectedLocale.LocaleName);
        Play.Do("click EnglishButton");
        Assert.Equal("English", LocalizationSettings.SelectedLocale.LocaleName);
    }

    [Fact]
    public void LobbyLeavesALevelForMainAndResetsTheTutorial()
    {
        Play.Enter("StartButton");
        // A nonzero tutorial level is set first so the reset to 0 after the lobby is visible.
        TutorialEvent.TutorialLevel = 5;
        Play.Do("press Escape", "wait 0.1", "release Escape", "click LobbyButton", "wait 12");
        Assert.Equal("Main", Play.Scene);
        Assert.Equal(0, TutorialEvent.TutorialLevel);
        Assert.NotNull(Play.Get("Title"));
        // Returning to Main must leave exactly one SettingManager.
        Assert.Single(World.Objects, go => go.name == "SettingManager");
    }

    [Fact]
    public void LobbyInMainOnlyClicksAndExitQuits()
    {
        Play.Boot();
        Play.Printed();
        Play.Do("click SettingButton", "click LobbyButton", "wait 1");
        string printed = Play.Printed();
        Assert.Contains("audio: SettingButtonClick 2D", printed);
        // In Main the lobby button only plays its click: no scene transition is printed and no
        // load is running.
        Assert.DoesNotContain("SceneTransition", printed);
        Assert.False(LoadManager.Instance.IsLoading);

        Play.Do("click ExitButton");
        Assert.Contains("application: quit", Play.Printed());
        Assert.True(World.QuitRequested);
    }
}
