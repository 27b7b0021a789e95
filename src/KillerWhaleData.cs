/*
 * Tuning asset for the killer whale: speed and the times for changing movement and tracking.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "KillerWhale", menuName = "Scriptable Objects/KillerWhaleData")]
public class KillerWhaleData : ScriptableObject
{
    [SerializeField] public float speed;
    [SerializeField] public float moveChangeTime;
    [SerializeField] public float trackingTime;
}
