/*
 * Pool object for enemies. On Awake it caches the required movement component, returns itself to
 * the pool when movement reports going inactive, and then runs the OnAwake hook. Spawning
 * reactivates the movement.
 */
using UnityEngine;

[RequireComponent(typeof(EyeverwingNPCMovement))]
public class EnemyPoolable : AVPoolable
{
    protected EyeverwingNPCMovement movement;

    private void Awake()
    {
        movement = GetComponent<EyeverwingNPCMovement>();
        movement.OnBecameInactive += ReturnToPool;
        OnAwake();
    }

    public virtual void OnAwake()
    {
    }

    public override void SpawnedFromPool()
    {
        base.SpawnedFromPool();
        movement.Active = true;
    }

    public virtual void PlayDeathEffect()
    {
    }
}
