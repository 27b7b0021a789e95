/*
 * Tuning asset for the jellyfish: movement speed and cooldown, plus the delay, length and cooldown
 * of its attack.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "JellyFish", menuName = "Scriptable Objects/JellyFishData")]
public class JellyFishData : ScriptableObject
{
    [SerializeField] public float speed;
    [SerializeField] public float moveCoolTime;
    [SerializeField] public float attackDelay;
    [SerializeField] public float attckTime;
    [SerializeField] public float attackCoolTime;

}
