/*
 * Tuning asset holding the octopus's time before it attacks again.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "OctopusData", menuName = "Scriptable Objects/OctopusData")]
public class OctopusData : ScriptableObject
{
    [SerializeField] public float reAttackTime;
}
