/*
 * Static relay for audio requests: background music choice, volume and on/off, and positioned
 * sound effects. Each Send method invokes its event and does nothing without subscribers.
 */
using UnityEngine;

public class SoundEvent 
{
    public static event System.Action<EGameSoundType> PlayBackgroundSound;
    public static event System.Action<float> ChangeBackgroundVolume;
    public static event System.Action<bool> ActiveBackgroundSound;
    public static event System.Action<EGameSoundType , Vector3 , bool> PlaySFXSound;
    public static event System.Action<float> ChangeSFXVolume;
    
    public static void SendPlayBackgroundSound(EGameSoundType soundType) => PlayBackgroundSound?.Invoke(soundType);
    public static void SendChangeBackgroundVolume(float volume) => ChangeBackgroundVolume?.Invoke(volume);
    public static void SendActiveBackgroundSound(bool isActive) => ActiveBackgroundSound?.Invoke(isActive);
    /// <summary>
    /// Every sound effect carries a position. speakerMove defaults to false and is passed on
    /// unchanged.
    /// </summary>
    public static void SendPlaySFXSound(EGameSoundType soundType , Vector3 objPosition , bool speakerMove = false) => PlaySFXSound?.Invoke(soundType , objPosition , speakerMove);
    public static void SendChangeSFXVolume(float volume) => ChangeSFXVolume?.Invoke(volume);
}
