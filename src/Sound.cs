using System;
using UnityEngine;

/// <summary>
/// One entry in the sound data list; the list index, not soundType, is what the manager looks up.
/// </summary>
[Serializable]
public class Sound
{
    public EGameSoundType soundType;     // 사운드 타입
    public AudioClip clip;               // 사운드 클립
    public float volume;                 // 볼륨 수치
    public float pitch;                  // 음의 높낮이 수치
    /// <summary>
    /// When true, a new play of this clip is skipped while any speaker is still playing it.
    /// </summary>
    public bool isOneShot;               // 사운드 중첩 재생 유무
}
