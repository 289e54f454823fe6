/*
 * Keeps a list of inactive instances of one AVPoolable prefab, filled to maxInPool at Start.
 * Spawning takes the first instance, activates it and notifies it. Instances come back through
 * their returnedToPool event, which deactivates them and appends them to the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//　子弹池
public class EyeverwingPooling : MonoBehaviour
{
    [SerializeField]
    private AVPoolable typeToPool; //要对象池的类型
    [SerializeField]
    private int maxInPool = 20;
    protected List<AVPoolable> objectPool = new List<AVPoolable>();

    public int MaxInPool { get => maxInPool; set => maxInPool = value; }

    private void Start()
    {
        for (int i = 0; i < maxInPool; i++)
        {
            AddToPool();
        }
    }

    /// <summary>
    /// 扩充对象池大小。
    /// </summary>
    protected void AddToPool()
    {
        AVPoolable poolable = Instantiate(typeToPool); //创建该类型Poolable
        // Without this subscription, a spawned object would never re-enter the list.
        poolable.returnedToPool += ReturnedToPool; //添加该ReturnedToPool委托给事件监听列表
        poolable.gameObject.SetActive(false);
        objectPool.Add(poolable);
    }

    /// <summary>
    /// 从对象池中取出对象使用。
    /// </summary>
    public AVPoolable SpawnFromPool()
    {
        if (objectPool.Count > 0)
        {
            AVPoolable objectToSpawn = objectPool[0];
            objectPool.RemoveAt(0);
            objectToSpawn.gameObject.SetActive(true);
            objectToSpawn.SpawnedFromPool();
            return objectToSpawn;
        }
        else
        {
            //扩充
            AddToPool();
            // After AddToPool the list holds one item, so the recursive call takes the first
            // branch. While the list is empty, the pool grows by one per spawn.
            return SpawnFromPool();
        }
    }

    /// <summary>
    /// 对象完成使命，需要返回对象池。
    /// </summary>
    private void ReturnedToPool(AVPoolable objectReturned)
    {
        objectReturned.gameObject.SetActive(false);
        objectPool.Add(objectReturned);
    }


}
