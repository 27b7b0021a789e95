/// <summary>
/// An object that PoolManager hands out and takes back.
/// </summary>
public interface IPoolable
{
    void OnSpawn();
    void ReturnToPool();
}
