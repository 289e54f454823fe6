/*
 * Keeps a pool of inactive attack objects. Start creates maxInPool copies, each subscribed to its
 * own return event. SpawnFromPool takes the first free one and activates it, growing the pool by
 * one when empty. Returned objects are deactivated and appended.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EyeverwingAttackPooling : MonoBehaviour
{
    [SerializeField]
    private EyeverwingAttack typeToPool;

    [SerializeField]
    private int maxInPool = 20;

    /// <summary>
    /// Only the count created in Start reads this, so changing it later does not resize the pool.
    /// </summary>
    public int MaxInPool
    {
        get { return maxInPool; }
        set { maxInPool = value; }
    }

    /// <summary>
    /// Holds only free, inactive objects; spawned ones leave the list until they are returned.
    /// </summary>
    protected List<EyeverwingAttack> objectPool = new List<EyeverwingAttack>();

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < maxInPool; i++)
        {
            AddToPool();
        }
    }

    //Adds a new one to the pool
    protected void AddToPool()
    {
        EyeverwingAttack newP = Instantiate<EyeverwingAttack>(typeToPool);
        newP.returnedToPool += ReturnedToPool;
        newP.gameObject.SetActive(false);
        objectPool.Add(newP);
    }

    public EyeverwingAttack SpawnFromPool()
    {
        if (objectPool.Count > 0)
        {
            EyeverwingAttack aPoolableObject = objectPool[0];
            objectPool.RemoveAt(0);
            aPoolableObject.gameObject.SetActive(true);

            return aPoolableObject;
        }
        else
        {
            AddToPool();
            // The retry ends one level deep because AddToPool has just added an object.
            return SpawnFromPool();
        }
    }

    //When something is returned to the pool
    private void ReturnedToPool(AVPoolable objectReturned)
    {
        objectReturned.gameObject.SetActive(false);
        // The cast holds because the handler is subscribed only on EyeverwingAttack instances this
        // pool created.
        objectPool.Add((EyeverwingAttack)objectReturned);
    }
}
