/*
 * Pre-builds maxCount inactive copies of each prefab, keyed by its array index cast to EPoolKey.
 * Copies are handed out and taken back through one queue per key.
 */
using System.Collections.Generic;
using UnityEngine;


public class PoolManager : MonoBehaviour
{
    [SerializeField] private GameObject[] objects;
    [SerializeField] private int maxCount = 0;

    private Dictionary<EPoolKey, Queue<GameObject>> poolDictionary;
    
    public static PoolManager instance;
    
    private void Awake()
    {
        instance = this;
        
        poolDictionary = new Dictionary<EPoolKey, Queue<GameObject>>();

        for (int i = 0; i < objects.Length; i++)
        {
            // Prefab order must match EPoolKey order, since index i becomes key (EPoolKey)i.
            poolDictionary.Add((EPoolKey)i , new Queue<GameObject>());

            for (int j = 0; j < maxCount; j++)
            {
                GameObject instanceObj = Instantiate(objects[i]);
                instanceObj.SetActive(false);
                poolDictionary[(EPoolKey)i].Enqueue(instanceObj);
            }
        }
        
    }

    public void ReturnToPool(EPoolKey key , GameObject obj)
    {
        obj.SetActive(false);
        poolDictionary[key].Enqueue(obj);
    }

    public GameObject SpawnFromPool(EPoolKey key)
    {
        // Dequeue throws once every pooled copy for the key is out, because the pool never grows.
        GameObject instanceObj = poolDictionary[key].Dequeue();
        instanceObj.SetActive(true);
        return instanceObj;
    }
}
