using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A helicopter: it flies low straight toward the monster, hovers and fires once in range, and is
/// destroyed like any vehicle when the monster reaches it.
/// </summary>
public class Helicopter : MilitaryVehicle
{
    public float height = 8f;

    public void SetStartHelicopterValues(Vector3 spawnSpot, Vector3 playerLocation)
    {
        Reset();
        isHostile = true;
        stuckTime = 0;
        transform.position = new Vector3(spawnSpot.x, height, spawnSpot.z);
        Face(playerLocation - spawnSpot);
    }

    public override bool MyUpdate(List<Tile> tiles, Vector3 playerLocation, Transform playerTransform)
    {
        if (Wrecked(playerLocation, out bool burning))
        {
            return burning;
        }

        Vector3 toPlayer = playerLocation - transform.position;
        toPlayer.y = 0;
        Face(toPlayer);
        if (!Attack(playerLocation, playerTransform))
        {
            transform.position += toPlayer.normalized * speed * Time.deltaTime;
        }
        return true;
    }
}
