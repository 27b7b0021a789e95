/*
 * Tuning asset for the player: hit points, normal and slow speed, jump and attacked-fly power, a
 * down-animation change value, times for cooldowns, blinking, sliding and vision fades, scan and
 * vision-response ranges, walk and jump sound values, and the sprite used on death.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Player", menuName = "Scriptable Objects/Player")]
public class PlayerData : ScriptableObject
{
    [SerializeField] public int hp;
    [SerializeField] public float speed;
    [SerializeField] public float slowSpeed;
    [SerializeField] public float jumpPower;
    [SerializeField] public float attackedFlyPower;
    [SerializeField] public float downAnimChangeValue;
    [SerializeField] public float slideDecreaseTime;
    [SerializeField] public float scanRange;
    [SerializeField] public float visionResponseRange;
    [SerializeField] public float attackedCoolTime;
    [SerializeField] public float blinkTime;
    [SerializeField] public float fadeInVisionTime;
    [SerializeField] public float fadeOutVisionTime;
    [SerializeField] public float movePossibleCoolTime;
    [SerializeField] public float walkSoundValue;
    [SerializeField] public float jumpSoundValue;

    [SerializeField] public Sprite dieSprite;
}
