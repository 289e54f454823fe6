/*
 * Extends the world manager with vehicles and two colour-cycling materials. Setup spawns starting
 * vehicles around the player's tile, and restart clears all cars. Each update drives the vehicle
 * manager and shifts the shared red and blue materials between the two colours. Tile matching
 * swaps road codes 4 and 5 on each side before comparing.
 */
using UnityEngine;

public class FantasyWorldManager : WorldManager {

    public Material red;
    public Material blue;

    public override void SetUp(bool firstSetup, GameController gc, PlayerController playerController)
    {
        base.SetUp(firstSetup, gc, playerController);

        TileLocation startingTile = gc.GetUserTileLocation();
        // The last flag is true whenever the player cannot spawn pumpkins.
        vehicleManager.SpawnStartingVehicles(tiles, startingTile, playerController.transform.position, (playerController.CanSpawnPumpkins == false));
    }

    public override void Restart(PlayerController playerController)
    {
        base.Restart(playerController);

        vehicleManager.ClearAllCars();
    }

    public override void MyUpdate(bool inGame, GameController gc, PlayerController playerController)
    {
        base.MyUpdate(inGame, gc, playerController);
        TileLocation playerTile = gc.GetUserTileLocation();
        vehicleManager.MyUpdate(tiles, playerTile, playerController.transform.position, GameData.threatLevel, playerController.GetControllerTransform(), (playerController.CanSpawnPumpkins == false), (playerController.CanSpawnPumpkins == false), playerController.CanSpawnPumpkins);

        // |sin(4t)| repeats every π/4 ≈ 0.79 s. At 0 this material is pure red and at 1 it is pure
        // blue, and the other material mirrors it.
        red.color = Color.Lerp(Color.red, Color.blue, Mathf.Abs(Mathf.Sin(Time.time * 4f)));
        blue.color = Color.Lerp(Color.blue, Color.red, Mathf.Abs(Mathf.Sin(Time.time * 4f)));
    }

    public override bool TileFits(bool startTile, int north, int south, int east, int west, TileData newTile)
    {

        if (north == 5)
        {
            north = 4;
        }
        else if (north == 4)
        {
            north = 5;
        }
        if (east == 5)
        {
            east = 4;
        }
        else if (east == 4)
        {
            east = 5;
        }
        if (south == 5)
        {
            south = 4;
        }
        else if (south == 4)
        {
            south = 5;
        }
        if (west == 5)
        {
            west = 4;
        }
        else if (west == 4)
        {
            west = 5;
        }

        // A side of -1 accepts any tile. For example, a required north of 5 now matches only
        // northRoads == 4. A start tile must also be flagged isStartTile.
        return (north == -1 || newTile.northRoads == north) && (south == -1 || newTile.southRoads == south) && (east == -1 || newTile.eastRoads == east) && (west == -1 || newTile.westRoads == west) && (!startTile || newTile.isStartTile == true);
    }
}
