/// <summary>
/// Pool keys; the value is the index of the prefab in PoolManager's objects.
/// </summary>
public enum EPoolKey
{
    None = -1 , Fish, Count
}
