/*
 * Enemy pool object whose awake hook adds nothing to the EnemyPoolable setup.
 */
using UnityEngine;

public class ChopperPoolable : EnemyPoolable
{
    public override void OnAwake()
    {
    }
}
