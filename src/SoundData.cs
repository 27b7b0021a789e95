/*
 * Asset that holds the array of Sound entries for the game.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SoundData", menuName = "Scriptable Objects/SoundData")]
public class SoundData : ScriptableObject
{
    [SerializeField] public Sound[] sounds;
}
