/*
 * Plays the sound that an animation event passes in as data, at this object's position. Any other
 * argument type does nothing.
 */
using UnityEngine;

public class AnimationSound : MonoBehaviour
{
    public void PlaySound(UnityEngine.Object soundData)
    {
        var data = soundData as AnimationSoundData;
        if(data == null)
            return;
        
        SoundEvent.SendPlaySFXSound(data.soundType , transform.position , data.speakerMove);
    }
}
