/*
 * Static relay for enemy-related signals: each Send method invokes its event, and with no
 * subscribers the call does nothing.
 */
using UnityEngine;

public class EnemyEvent
{
    public static event System.Action<Vector2 , float , bool> HearSound;
    public static event System.Action<bool> UpgradeEnemy;
    public static event System.Action<bool> ActiveOctopus;
    public static event System.Action<bool> AddFurSeal;
    public static event System.Action<bool> MaximumAlert;

    /// <summary>
    /// The shout flag defaults to false, so ordinary sounds can omit it.
    /// </summary>
    public static void SendHearSound(Vector2 soundVec , float soundValue , bool shout = false) => HearSound?.Invoke(soundVec , soundValue , shout);
    public static void SendUpgradeEnemy(bool active) => UpgradeEnemy?.Invoke(active);
    public static void SendActiveOctopus(bool active) => ActiveOctopus?.Invoke(active);
    public static void SendAddFurSeal(bool active) => AddFurSeal?.Invoke(active);
    public static void SendMaximumAlert(bool active) => MaximumAlert?.Invoke(active);
}
