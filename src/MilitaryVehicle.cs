using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A military vehicle: it drives the roads toward the monster, and once it can see the monster
/// within range it stops and fires, wounding it. stuckTime counts the seconds it has not moved,
/// for VehicleManager to retire vehicles stuck far away.
/// </summary>
public class MilitaryVehicle : Car
{
    public float attackRange = 60f;
    public float attackInterval = 1.5f;
    public float damage = 1f;

    [System.NonSerialized]
    public float stuckTime;
    private float nextAttack;

    public override void SetStartValues(RoadInfo spawnSpot, Tile StartTile, List<Tile> tiles, Vector3 playerLocation)
    {
        base.SetStartValues(spawnSpot, StartTile, tiles, playerLocation);
        isHostile = true;
        stuckTime = 0;
        nextAttack = attackInterval;
    }

    public override bool MyUpdate(List<Tile> tiles, Vector3 playerLocation, Transform playerTransform)
    {
        if (Wrecked(playerLocation, out bool burning))
        {
            return burning;
        }
        if (targetJunction == null)
        {
            return false;
        }

        if (Attack(playerLocation, playerTransform))
        {
            return true;
        }

        if (IsSomethingInFront(true) || Drive(tiles, playerLocation) <= 0f)
        {
            stuckTime += Time.deltaTime;
        }
        else
        {
            stuckTime = 0;
        }
        return true;
    }

    /// <summary>
    /// Fires at a visible monster in range every attackInterval, never while the game is paused or the
    /// monster is invincible; true while it is attacking.
    /// </summary>
    protected bool Attack(Vector3 playerLocation, Transform playerTransform)
    {
        Vector3 toPlayer = playerLocation - transform.position;
        toPlayer.y = 0;
        if (GameData.IsPaused || GameData.invincible || GameData.playerHealth <= 0 || toPlayer.magnitude > attackRange || !CanSeePlayer(playerLocation))
        {
            return false;
        }
        nextAttack -= Time.deltaTime;
        if (nextAttack <= 0)
        {
            nextAttack = attackInterval;
            GameData.lastCollisionPosition = transform.position;
            GameData.HitFromBehind = Vector3.Dot(playerTransform.forward, -toPlayer) < 0;
            GameData.playerHealth -= damage;
        }
        return true;
    }

    /// <summary>
    /// Takes the road that leads most directly toward the monster.
    /// </summary>
    protected override RoadInfo.Direction ChooseDirection(RoadInfo junction, Vector3 playerLocation)
    {
        Vector3 toPlayer = playerLocation - junction.location;
        RoadInfo.Direction best = RoadInfo.Opposite(currentDirection);
        float bestDot = float.MinValue;
        foreach (RoadInfo.Direction exit in junction.exits)
        {
            float dot = Vector3.Dot(RoadInfo.Step(exit), toPlayer);
            if (dot > bestDot)
            {
                best = exit;
                bestDot = dot;
            }
        }
        return best;
    }
}
