/*
 * Runs each WorldManager step first, then drives the vehicle manager over the base's tiles from
 * the player's current tile and position: setup spawns the starting vehicles, restart clears every
 * car, and each update moves them with the current threat level.
 */
using UnityEngine;

/// <summary>
/// The city's world: the sibling of FantasyWorldManager, driving the city's vehicles in the same
/// way over the tiles the base keeps.
/// </summary>
public class CityWorldManager : WorldManager
{
    public override void SetUp(bool firstSetup, GameController gc, PlayerController playerController)
    {
        base.SetUp(firstSetup, gc, playerController);

        TileLocation startingTile = gc.GetUserTileLocation();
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
        // A character that cannot spawn pumpkins passes true for both negated flags, while the
        // last argument carries the flag itself, so the two kinds of argument always disagree.
        vehicleManager.MyUpdate(tiles, playerTile, playerController.transform.position, GameData.threatLevel, playerController.GetControllerTransform(), (playerController.CanSpawnPumpkins == false), (playerController.CanSpawnPumpkins == false), playerController.CanSpawnPumpkins);
    }
}
