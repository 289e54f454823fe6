using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the tiles around the player: the 3 x 3 tiles centred on the player's tile are shown,
/// new ones are chosen from the level data to fit their neighbours' roads as the player crosses
/// tiles, and tiles left behind go back to a pool for reuse. Subclasses drive their vehicles.
/// </summary>
public class WorldManager : MonoBehaviour
{
    public List<Tile> tiles = new List<Tile>();
    public VehicleManager vehicleManager;
    public TileLoader tileLoader;
    public int viewRange = 1;

    private List<TileData> tileData;
    private List<Tile> pool = new List<Tile>();
    private TileLocation centre;

    public virtual void SetUp(bool firstSetup, GameController gc, PlayerController playerController)
    {
        if (tileData == null)
        {
            tileData = tileLoader.LoadTiles();
        }
        ClearTiles();
        centre = gc.GetUserTileLocation();
        AddTile(centre, true);
        FillAround(centre);
    }

    public virtual void Restart(PlayerController playerController)
    {
        ClearTiles();
        centre = null;
    }

    public virtual void MyUpdate(bool inGame, GameController gc, PlayerController playerController)
    {
        TileLocation playerTile = gc.GetUserTileLocation();
        if (playerTile != centre)
        {
            centre = playerTile;
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                if (Mathf.Abs(tiles[i].location.x - centre.x) > viewRange || Mathf.Abs(tiles[i].location.y - centre.y) > viewRange)
                {
                    tiles[i].gameObject.SetActive(false);
                    pool.Add(tiles[i]);
                    tiles.RemoveAt(i);
                }
            }
            FillAround(centre);
        }

        Vector3 playerPosition = playerController.transform.position;
        foreach (Tile tile in tiles)
        {
            foreach (Pumpkin pumpkin in tile.Pumpkins)
            {
                if (pumpkin.gameObject.activeInHierarchy && pumpkin.IsCollected(playerPosition))
                {
                    pumpkin.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// A tile fits when each side matches its neighbour's road code (-1: no neighbour on that
    /// side, anything fits), and it is a start tile where one is asked for.
    /// </summary>
    public virtual bool TileFits(bool startTile, int north, int south, int east, int west, TileData newTile)
    {
        return (north == -1 || newTile.northRoads == north) && (south == -1 || newTile.southRoads == south) && (east == -1 || newTile.eastRoads == east) && (west == -1 || newTile.westRoads == west) && (!startTile || newTile.isStartTile);
    }

    public void RemoveExistingCows(PlayerController playerController)
    {
        foreach (Tile tile in tiles)
        {
            tile.RemoveCows(true);
        }
    }

    public void RemoveNonHostileCars()
    {
        vehicleManager.RemoveNonHostileCars();
    }

    private void FillAround(TileLocation middle)
    {
        for (int x = -viewRange; x <= viewRange; x++)
        {
            for (int y = -viewRange; y <= viewRange; y++)
            {
                TileLocation location = middle.Add(new TileLocation(x, y));
                if (GetTile(location) == null)
                {
                    AddTile(location, false);
                }
            }
        }
    }

    private Tile GetTile(TileLocation location)
    {
        return tiles.Find(t => t.location == location);
    }

    private void AddTile(TileLocation location, bool startTile)
    {
        Tile north = GetTile(location.Add(new TileLocation(0, 1)));
        Tile south = GetTile(location.Add(new TileLocation(0, -1)));
        Tile east = GetTile(location.Add(new TileLocation(1, 0)));
        Tile west = GetTile(location.Add(new TileLocation(-1, 0)));
        TileData chosen = ChooseTile(startTile,
            north == null ? -1 : north.data.southRoads,
            south == null ? -1 : south.data.northRoads,
            east == null ? -1 : east.data.westRoads,
            west == null ? -1 : west.data.eastRoads);

        Tile tile = pool.Find(t => t.data == chosen);
        if (tile != null)
        {
            pool.Remove(tile);
        }
        else
        {
            GameObject tileObject = new GameObject("Tile");
            tileObject.transform.parent = transform;
            tile = tileObject.AddComponent<Tile>();
        }
        tile.name = "Tile " + location;
        tile.Place(chosen, location, tileLoader);
        tiles.Add(tile);
    }

    /// <summary>
    /// A random tile among those that fit; when none fits, any tile (a start tile where asked).
    /// </summary>
    public TileData ChooseTile(bool startTile, int north, int south, int east, int west)
    {
        List<TileData> fitting = tileData.FindAll(t => TileFits(startTile, north, south, east, west, t));
        if (fitting.Count == 0)
        {
            Debug.LogWarning("No tile fits " + north + " " + south + " " + east + " " + west);
            fitting = tileData.FindAll(t => !startTile || t.isStartTile);
        }
        return fitting[Random.Range(0, fitting.Count)];
    }

    private void ClearTiles()
    {
        foreach (Tile tile in tiles)
        {
            tile.gameObject.SetActive(false);
            pool.Add(tile);
        }
        tiles.Clear();
    }
}
