using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 배경음 효과음같은 사운드를 재생할 수 있는 효과를 가진 매니저 입니다.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// sounds is indexed by the EGameSoundType value, so the list order must follow the enum.
    /// </summary>
    [SerializeField] private SoundData soundData;    // 모든 사운드 데이터
    [SerializeField] private AudioMixer audioMixer;  // 오디오 믹서
    [SerializeField] private AudioSource backgroundSpeaker; // 배경음 출력 매체
    [SerializeField] private AudioSource[] effectSpeakers;  // 효과음 출력 매체

    /// <summary>
    /// OnEnable 시점에 수행할 작업입니다.
    /// </summary>
    public override void SingletonOnEnable()
    {
        base.SingletonOnEnable();

        // Hooks are tied to enable and disable, so while this manager is disabled all sound events
        // go unheard.
        SoundEvent.PlayBackgroundSound += BackgroundSoundPlay;        // 배경음 재생
        SoundEvent.PlaySFXSound += SFXSoundPlay;                      // 효과음 재생
        SoundEvent.ChangeBackgroundVolume += BackgroundVolume;        // 배경음 크기 조절
        SoundEvent.ChangeSFXVolume += SFXVolume;                      // 효과음 크기 조절
        SoundEvent.ActiveBackgroundSound += BackgroundActive;         // 배경음 활성화
    }

    /// <summary>
    /// OnDisable 시점에 수행할 작업입니다.
    /// </summary>
    public override void SingletonOnDisable()
    {
        base.SingletonOnDisable();

        SoundEvent.PlayBackgroundSound -= BackgroundSoundPlay;        // 배경음 재생
        SoundEvent.PlaySFXSound -= SFXSoundPlay;                      // 효과음 재생
        SoundEvent.ChangeBackgroundVolume -= BackgroundVolume;        // 배경음 크기 조절
        SoundEvent.ChangeSFXVolume -= SFXVolume;                      // 효과음 크기 조절
        SoundEvent.ActiveBackgroundSound -= BackgroundActive;         // 배경음 활성화

    }

    /// <summary>
    /// 배경음을 재생합니다.
    /// </summary>
    /// <param name="soundType">사운드 타입</param>
    private void BackgroundSoundPlay(EGameSoundType soundType)
    {
        // Clip, volume and pitch come from the sound data entry, and playback restarts from the
        // start even when the clip is unchanged.
        backgroundSpeaker.clip = soundData.sounds[(int)soundType].clip;
        backgroundSpeaker.volume = soundData.sounds[(int)soundType].volume;
        backgroundSpeaker.pitch = soundData.sounds[(int)soundType].pitch;

        backgroundSpeaker.Play();
    }

    /// <summary>
    /// 배경음의 크기를 조절합니다.
    /// </summary>
    /// <param name="volume"> 0~100 여야 합니다.</param>
    private void BackgroundVolume(float volume)
    {
        // Maps a 0 to 100 slider to decibels: 100 gives 0 dB, 50 gives about -6 dB, 10 gives -20
        // dB. Zero or below gives -80 dB, since Log10(0) would be negative infinity.
        var temp = volume / 100;
        var setVal = (temp > 0) ? Mathf.Log10(temp) * 20f : -80f;

        // The exposed mixer parameter name must match exactly, or SetFloat does nothing and
        // returns false.
        audioMixer.SetFloat("BGMSoundVolume", setVal);
    }

    /// <summary>
    /// 배경음을 활성화 or 비활성화 합니다.
    /// </summary>
    /// <param name="isActive">활성화 여부</param>
    private void BackgroundActive(bool isActive)
    {
        if (isActive)
        {
            backgroundSpeaker.Play();
            return;
        }

        backgroundSpeaker.Stop();
    }

    // 이미 재생 중인 클립인지 확인하는 함수
    private bool IsCurrentlyPlaying(AudioClip checkClip)
    {
        bool isPlaying = false;

        // Scans every speaker; true if any one of them is playing this clip.
        for (int i = 0; i < effectSpeakers.Length; i++)
        {
            if (effectSpeakers[i].clip == checkClip && effectSpeakers[i].isPlaying)
            {
                isPlaying = true;
            }
        }

        return isPlaying;
    }

    /// <summary>
    /// 효과음을 재생합니다.
    /// </summary>
    /// <param name="soundType">사운드 타입</param>
    /// <param name="objPosition">음원 출력 위치</param>
    /// <param name="speakerMove">음원 이동 체크</param>
    private void SFXSoundPlay(EGameSoundType soundType, Vector3 objPosition, bool speakerMove)
    {
        // A one-shot sound is skipped when any speaker is already playing the same clip, so it
        // never stacks.
        if (soundData.sounds[(int)soundType].isOneShot)
        {
            AudioClip checkClip = soundData.sounds[(int)soundType].clip;
            if (IsCurrentlyPlaying(checkClip))
                return;
        }
        // 효과음 출력 매체 확인
        for (int i = 0; i < effectSpeakers.Length; i++)
        {
            // 만약 출력 매체가 재생중이 아니라면
            if (!effectSpeakers[i].isPlaying)
            {
                // With 3D on, the speaker moves to the source position so distance affects
                // loudness. Otherwise spatialBlend 0 plays it in 2D at full level whatever the
                // position.
                if (speakerMove) // 3D 사운드 적용(트리거 발생한 인원만 들리기)
                {
                    effectSpeakers[i].spatialBlend = 1f; // 3D 적용
                    effectSpeakers[i].transform.position = objPosition; // 음원 위치 변경
                }
                else // 서라운드 적용
                {
                    effectSpeakers[i].spatialBlend = 0f;
                }

                effectSpeakers[i].clip = soundData.sounds[(int)soundType].clip;
                effectSpeakers[i].volume = soundData.sounds[(int)soundType].volume;
                effectSpeakers[i].pitch = soundData.sounds[(int)soundType].pitch;

                effectSpeakers[i].Play();
                return;
            }
        }
    }

    /// <summary>
    /// 효과음의 크기를 조절합니다.
    /// </summary>
    /// <param name="volume"> 0~100 여야 합니다.</param>
    private void SFXVolume(float volume)
    {
        // Same 0 to 100 to decibel mapping as the background volume: 100 gives 0 dB, 0 or below
        // gives -80 dB.
        var temp = volume / 100;
        var setVal = (temp > 0) ? Mathf.Log10(temp) * 20f : -80f;

        audioMixer.SetFloat("SFXSoundVolume", setVal);
    }
}
