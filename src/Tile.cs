using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One 200 x 200 tile of the world, built from its TileData: its buildings, props, pumpkins and
/// roads. Cows and pumpkins show only for characters that spawn them. A tile taken again from the
/// pool is moved and its pieces are reset.
/// </summary>
public class Tile : MonoBehaviour
{
    public const float Size = 200f;

    public TileLocation location;
    public TileData data;

    private List<BuildingPiece> buildings = new List<BuildingPiece>();
    private List<PropPiece> props = new List<PropPiece>();
    private List<Pumpkin> pumpkins = new List<Pumpkin>();
    private List<RoadInfo> junctions = new List<RoadInfo>();
    private List<RoadInfo> spawnSpots = new List<RoadInfo>();
    private bool built;

    public List<Pumpkin> Pumpkins
    {
        get { return pumpkins; }
    }

    public void Place(TileData tileData, TileLocation tileLocation, TileLoader loader)
    {
        data = tileData;
        location = tileLocation;
        transform.localPosition = new Vector3(location.x * Size, 0, location.y * Size);
        gameObject.SetActive(true);
        if (built)
        {
            ResetPieces();
        }
        else
        {
            Build(loader);
        }
        foreach (Pumpkin p in pumpkins)
        {
            p.gameObject.SetActive(GameData.CanSpawnPumpkins);
        }
        RemoveCows(!GameData.CanSpawnCows);
        MakeRoads();
    }

    private void Build(TileLoader loader)
    {
        built = true;
        foreach (TileData.Piece piece in data.buildings)
        {
            BuildingPiece b = Spawn(loader.GetBuildingPrefab(piece.Name), piece);
            b.AddCoin();
            buildings.Add(b);
        }
        foreach (TileData.Piece piece in data.props)
        {
            props.Add(Spawn(loader.GetPropPrefab(piece.Name), piece));
        }
        foreach (TileData.Spot spot in data.pumpkins)
        {
            Pumpkin p = Instantiate(loader.pumpkinPrefab, transform);
            p.transform.localPosition = new Vector3(spot.X, 0, spot.Z);
            pumpkins.Add(p);
        }
    }

    private T Spawn<T>(T prefab, TileData.Piece piece) where T : Component
    {
        T spawned = Instantiate(prefab, transform);
        Put(spawned.transform, piece);
        return spawned;
    }

    private static void Put(Transform t, TileData.Piece piece)
    {
        t.localPosition = new Vector3(piece.X, piece.Y, piece.Z);
        t.localEulerAngles = new Vector3(piece.RX, piece.RY, piece.RZ);
        t.localScale = new Vector3(piece.SX, piece.SY, piece.SZ);
    }

    private void ResetPieces()
    {
        foreach (BuildingPiece b in buildings)
        {
            // A pickup still sitting on the building goes back to the FX pool before a new one is
            // picked.
            if (b.coin != null && b.coin.transform.parent == b.transform)
            {
                b.coin.gameObject.SetActive(false);
            }
            if (b.juice != null && b.juice.transform.parent == b.transform)
            {
                b.juice.gameObject.SetActive(false);
            }
            // A building still sinking when the run ended stops sinking and stands again.
            b.StopAllCoroutines();
            foreach (iTween sinking in b.GetComponents<iTween>())
            {
                DestroyImmediate(sinking);
            }
            b.Reset();
            b.AddCoin();
        }
        for (int i = 0; i < props.Count; i++)
        {
            PropPiece p = props[i];
            if (p.transform.parent != transform)
            {
                p.transform.parent = transform;
            }
            p.StopAllCoroutines();
            p.Reset();
            // A cow hidden before its Start recorded where it stands goes back to its spot.
            Put(p.transform, data.props[i]);
        }
    }

    /// <summary>
    /// Hides the cows of this tile when remove is true, and shows them again otherwise.
    /// </summary>
    public void RemoveCows(bool remove)
    {
        foreach (PropPiece p in props)
        {
            if (p.IsCow && p.transform.parent == transform)
            {
                p.gameObject.SetActive(!remove);
            }
        }
    }

    private void MakeRoads()
    {
        junctions.Clear();
        spawnSpots.Clear();
        foreach (TileData.Junction j in data.junctions)
        {
            RoadInfo junction = new RoadInfo(transform.TransformPoint(new Vector3(j.X, 0, j.Z)), RoadInfo.Direction.NORTH);
            foreach (char c in j.Exits)
            {
                RoadInfo.Direction exit = c == 'N' ? RoadInfo.Direction.NORTH : c == 'S' ? RoadInfo.Direction.SOUTH : c == 'E' ? RoadInfo.Direction.EAST : RoadInfo.Direction.WEST;
                junction.exits.Add(exit);
                // Cars may start along each road out of the junction, facing away from it, as far
                // as the tile's edge.
                for (float d = 25; d < Size / 2; d += 25)
                {
                    Vector3 spot = junction.location + RoadInfo.Step(exit) * d;
                    Vector3 local = spot - transform.position;
                    if (local.x > 0 && local.x < Size && local.z > 0 && local.z < Size)
                    {
                        spawnSpots.Add(new RoadInfo(spot, exit));
                    }
                }
            }
            junctions.Add(junction);
        }
    }

    /// <summary>
    /// The nearest junction of this tile ahead of the current one in the direction, on the same
    /// road line; null when there is none.
    /// </summary>
    public RoadInfo GetNextJunction(RoadInfo.Direction direction, RoadInfo currentJunction)
    {
        Vector3 step = RoadInfo.Step(direction);
        RoadInfo best = null;
        float bestDistance = float.MaxValue;
        foreach (RoadInfo j in junctions)
        {
            Vector3 offset = j.location - currentJunction.location;
            float ahead = Vector3.Dot(offset, step);
            float aside = (offset - step * ahead).magnitude;
            if (ahead > 1f && aside < 1f && ahead < bestDistance)
            {
                best = j;
                bestDistance = ahead;
            }
        }
        return best;
    }

    /// <summary>
    /// A random road spot of this tile within maxDistance of the player; null when none is.
    /// </summary>
    public RoadInfo GetVechileSpawnSpot(Vector3 playerLocation, float maxDistance)
    {
        List<RoadInfo> near = spawnSpots.FindAll(s => (s.location - playerLocation).magnitude < maxDistance);
        if (near.Count == 0)
        {
            return null;
        }
        return near[Random.Range(0, near.Count)];
    }

    public bool IsInFrontOfPlayer(Transform playerTransform)
    {
        Vector3 centre = transform.position + new Vector3(Size / 2, 0, Size / 2);
        Vector3 toTile = centre - playerTransform.position;
        toTile.y = 0;
        return Vector3.Dot(toTile, playerTransform.forward) > 0;
    }
}
