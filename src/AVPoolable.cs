/*
 * Pooled component: ReturnToPool notifies any returnedToPool subscriber with itself;
 * SpawnedFromPool is an empty hook for subclasses.
 */
using UnityEngine;

public class AVPoolable : MonoBehaviour 
{
    public UnityEngine.Events.UnityAction<AVPoolable> returnedToPool;

    public virtual void ReturnToPool()
    {
        if (returnedToPool != null)
        {
            returnedToPool(this);
        }
    }

    public virtual void SpawnedFromPool()
    {
    }
}
