/*
 * Tuning asset for the seal: normal and upgraded speed and tracking distance, hit points, times
 * for changing movement, tracking, going to sleep and responding to sound, and the sound value of
 * its shout.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Seal", menuName = "Scriptable Objects/SealData")]
public class SealData : ScriptableObject
{
    [SerializeField] public float speed;
    [SerializeField] public float upgradedSpeed;
    [SerializeField] public float hp;
    [SerializeField] public float moveChangeTime;
    [SerializeField] public float trackingTime;
    [SerializeField] public float goSleepTime;
    [SerializeField] public float soundResponseTime;
    [SerializeField] public float shoutSoundValue;
    [SerializeField] public float trackingDistance;
    [SerializeField] public float upgradedTrakingDistance;
}
