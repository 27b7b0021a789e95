/*
 * Serializable entry pairing a pool key with the weight TreasureBox uses when picking what pops
 * out.
 */
using UnityEngine;

[System.Serializable]
public class Treasure
{
    [SerializeField] public EPoolKey item;
    [SerializeField] public float percent;
}
