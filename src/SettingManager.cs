using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

/// <summary>
/// 환경설정을 조절할 수 있는 매니저입니다.
/// </summary>
public class SettingManager : Singleton<SettingManager>
{
    /// <summary>
    /// The panel object that SettingActive shows and hides; its activeSelf is what the toggle path
    /// reads.
    /// </summary>
    [SerializeField] private GameObject settingPanel;                       // 환경 설정패널
    [SerializeField] private Button closeBtn;                               // 창닫기 버튼

    [SerializeField] private Slider backGroundSoundSlider;                  // 배경음 슬라이더
    [SerializeField] private Slider effectSoundSlider;                      // 효과음 슬라이더
    [SerializeField] private TMPro.TextMeshProUGUI backGroundSoundTxt;      // 배경음 텍스트
    [SerializeField] private TMPro.TextMeshProUGUI effectSoundTxt;          // 효과음 텍스트

    [SerializeField] private Button englishBtn;                             // 영어 변경 버튼
    [SerializeField] private Button koreanBtn;                              // 한국어 변경 버튼

    [SerializeField] private Slider brightnessSlider;                       // 밝기 조절 슬라이더
    [SerializeField] private TMPro.TextMeshProUGUI brightnessTxt;           // 밝기 텍스트

    [SerializeField] private Button lobbyBtn;                               // 로비이동 버튼
    [SerializeField] private Button gameExitBtn;                            // 게임 종료 버튼

    /// <summary>
    /// Cancelled and replaced on each language click, so a click that arrives while localization is
    /// still initializing stops the earlier one from applying its locale afterwards.
    /// </summary>
    private CancellationTokenSource languageTask;                           // 언어 전환 토큰(중복실행방지)  

    // 언어 종류
    private enum ELocaleType
    {
        /// <summary>
        /// The numeric values are used as indexes into
        /// LocalizationSettings.AvailableLocales.Locales, so English and Korean must match the
        /// order of the locales in the project's localization settings.
        /// </summary>
        None = -1,
        English = 0,
        Korean = 1,
        Count = 2
    }

    // 사운드 설정 종류
    private enum ESettingSoundType
    {
        /// <summary>
        /// None is rejected by SoundSliderValueChanged, and Count only marks the number of real
        /// entries.
        /// </summary>
        None = -1,
        Background = 0,
        Effect = 1,
        Count = 2
    }
    
    /// <summary>
    /// 밝기 수치값
    /// </summary>
    public float BrightnessValue { get { return brightnessSlider.value; } }

    /// <summary>
    /// 싱글톤클래스 초기화
    /// </summary>
    public override void SingletonAwake()
    {
        base.SingletonAwake();

        // 세팅창 리스너 함수 등록
        closeBtn.onClick.AddListener(() => SettingActive(false, true));                                                         // 세팅창 닫기
        // Each slider routes its value through one shared handler, which passes it to SoundEvent
        // unchanged, so a slider range other than 0 to 100 changes the mixer result.
        backGroundSoundSlider.onValueChanged.AddListener((float value) => SoundSliderValueChanged(ESettingSoundType.Background, value));// 슬라이터 값 변경(배경음)
        effectSoundSlider.onValueChanged.AddListener((float value) => SoundSliderValueChanged(ESettingSoundType.Effect, value));         // 슬라이더 값 변경(효과음)
        englishBtn.onClick.AddListener(() => ChangeLocale(ELocaleType.English));                                                // 영어 변경
        koreanBtn.onClick.AddListener(() => ChangeLocale(ELocaleType.Korean));                                                  // 한국어 변경
        brightnessSlider.onValueChanged.AddListener(BrightnessSliderValueChanged);                                              // 슬라이터 값 변경(밝기)
        lobbyBtn.onClick.AddListener(GoLobby);                                                                                  // 로비이동
        gameExitBtn.onClick.AddListener(GameExit);                                                                              // 게임 종료
    }

    /// <summary>
    /// OnEnable 시점에 수행할 작업입니다.
    /// </summary>
    public override void SingletonOnEnable()
    {
        base.SingletonOnEnable();
        // Subscribed in OnEnable and removed in OnDisable, so a disabled manager ignores open and
        // close requests and a re-enable does not add a second handler.
        SettingEvent.SettingActive += SettingActive;        // 세팅 패널 활성화/비활성화
    }

    /// <summary>
    /// OnDisable 시점에 수행할 작업입니다.
    /// </summary>
    public override void SingletonOnDisable()
    {
        base.SingletonOnDisable();
        SettingEvent.SettingActive -= SettingActive;        // 세팅 패널 활성화/비활성화
    }

    /// <summary>
    /// 환경설정 옵션 중 밝기에 대한 변경
    /// </summary>
    /// <param name="value"> 수치 </param>
    private void BrightnessSliderValueChanged(float value)
    {
        // Setting the slider to the value it already holds does not raise onValueChanged again, so
        // this assignment does not recurse.
        brightnessSlider.value = value;
        SettingEvent.SendBrightnessChanged(value);
        // The label shows the raw float, so a slider without whole numbers will show decimals.
        brightnessTxt.text = value.ToString();
    }

    /// <summary>
    /// 언어를 바꾸는 함수입니다.
    /// </summary>
    /// <param name="language"> 설정할 언어 종류 </param>
    private void ChangeLocale(ELocaleType language)
    {
        // The previous token is cancelled before a new request starts; LanguageSetting creates the
        // replacement, so between these lines languageTask is null.
        languageTask?.Cancel();
        languageTask?.Dispose();
        languageTask = null;

        LanguageSetting(language).Forget();
    }

    /// <summary>
    /// 게임을 종료 합니다.
    /// </summary>
    private void GameExit()
    {
        // 빌드시에만 사용 - 어플리케이션 종료 함수입니다.
        Application.Quit();
    }

    /// <summary>
    /// 로비로 이동
    /// </summary>
    private void GoLobby()
    {
        SoundEvent.SendPlaySFXSound(EGameSoundType.SettingButtonClick, transform.position, false);

        // Already in the main scene, so only the click sound plays and no reload is requested.
        if (LoadManager.Instance.CurrentScene == ESceneType.Main)
            return;

        // 씬 이동
        TutorialEvent.TutorialLevel = 0;
        LoadEvent.SendLoadScene(ESceneType.Main, true);
    }

    /// <summary>
    /// 언어 변경
    /// </summary>
    /// <param name="language">설정할 언어 종류</param>
    private async UniTaskVoid LanguageSetting(ELocaleType language)
    {
        languageTask = new CancellationTokenSource();
        // Linked with the destroy token so the wait also ends when this object is destroyed.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), languageTask.Token);

        try
        {
            // 언어 변경시 사운드 효과
            SoundEvent.SendPlaySFXSound(EGameSoundType.SettingButtonClick, transform.position, false);
            // SelectedLocale can only be set after localization has initialized; a cancel during
            // this await skips the locale change.
            await LocalizationSettings.InitializationOperation.ToUniTask(cancellationToken: linkedCts.Token);
            // Uses the enum value as a list index, so with fewer loaded locales than the value,
            // this line throws.
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[(int)language];
        }
        catch (OperationCanceledException) {}
    }

    /// <summary>
    /// 세팅 창 활성화 함수
    /// </summary>
    /// <param name="active">활성화/비활성화</param>
    /// <param name="know">명시적 호출 여부</param>
    private void SettingActive(bool active, bool know)
    {
        // Requests made while a scene is loading are ignored entirely, including the click sound.
        if (LoadManager.Instance.IsLoading)
            return;

        SoundEvent.SendPlaySFXSound(EGameSoundType.ButtonClick, transform.position, false); // 환경 설정창 활성화/비활성화시 사운드 효과

        // 명시적 호출이면 지정된 상태로 설정
        if (know)
        {
            settingPanel.SetActive(active);
            return;
        }
        else
        {
            // 현재 상태 전환
            if (settingPanel.activeSelf)
            {
                settingPanel.SetActive(false);
                return;
            }
            else
            {
                settingPanel.SetActive(true);
                return;
            }
        }
    }

    /// <summary>
    /// 사운드 슬라이터 값 변경
    /// </summary>
    /// <param name="soundType">사운드 타입</param>
    /// <param name="value">수치</param>
    private void SoundSliderValueChanged(ESettingSoundType soundType, float value)
    {
        // Background and Effect each update their own slider, the mixer volume through SoundEvent,
        // and their label.
        if (soundType == ESettingSoundType.None)
            return;

        switch (soundType)
        {
            case ESettingSoundType.Background:
                backGroundSoundSlider.value = value;
                SoundEvent.SendChangeBackgroundVolume(value);
                backGroundSoundTxt.text = value.ToString();
                break;

            case ESettingSoundType.Effect:
                effectSoundSlider.value = value;
                SoundEvent.SendChangeSFXVolume(value);
                effectSoundTxt.text = value.ToString();
                break;
        }
    }
}
