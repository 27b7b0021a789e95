/*
 * Asset pairing a game sound type with a speakerMove flag, made from the editor's create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationSoundData", menuName = "Scriptable Objects/AnimationSoundData")]
public class AnimationSoundData : ScriptableObject
{
    public EGameSoundType soundType;
    public bool speakerMove;
}
