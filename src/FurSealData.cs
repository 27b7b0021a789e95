/*
 * Tuning asset for the fur seal: normal and upgraded speed and tracking distance, hit points, and
 * the times for changing movement, tracking and responding to sound.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FurSealData", menuName = "Scriptable Objects/FurSealData")]
public class FurSealData : ScriptableObject
{
    [SerializeField] public float speed;
    [SerializeField] public float upgradedSpeed;
    [SerializeField] public float hp;
    [SerializeField] public float moveChangeTime;
    [SerializeField] public float trackingTime;
    [SerializeField] public float soundResponseTime;
    [SerializeField] public float trackingDistance;
    [SerializeField] public float upgradedTrakingDistance;
}
