/*
 * Keeps pooled vehicles of four kinds alive around the player: civilian traffic, hostile military
 * vehicles, ghost military vehicles and helicopters, each held in an active list and an inactive
 * list. Start pre-builds one instance of every prefab and parks it far below the map at y -10000.
 * MyUpdate is called from outside once per frame: it ticks every active vehicle, sends finished or
 * distant ones back to their pool, then tops each population up toward a limit set by the threat
 * level. The spawn methods take a parked instance whose threat window fits before they instantiate
 * a new prefab. Hostile and ghost vehicles share one counter and one spawn timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class VehicleManager : MonoBehaviour
{
    /// <summary>
    /// Civilian prefabs are plain GameObjects, and the code uses their Vehicle component directly,
    /// so each must carry one.
    /// </summary>
    public GameObject[] nonHostilePrefabs;
    public MilitaryVehicle[] hostilePrefabs;
    public Helicopter[] helicopterPrefabs;
    public MilitaryVehicle[] ghostPrefabs;
    /// <summary>
    /// Active lists hold vehicles currently in play and ticked by MyUpdate; inactive lists hold
    /// parked instances, reset and moved to y -10000, waiting to be reused.
    /// </summary>
    public List<MilitaryVehicle> activeHostileVehicles = new List<MilitaryVehicle>();
    public List<Vehicle> activeNonHostileVehicles = new List<Vehicle>();
    public List<Vehicle> inactiveNonHostileVehicles = new List<Vehicle>();
    public List<MilitaryVehicle> inactiveHostileVehicles = new List<MilitaryVehicle>();
    public List<MilitaryVehicle> activeGhostVehicles = new List<MilitaryVehicle>();
    public List<MilitaryVehicle> inactiveGhostVehicles = new List<MilitaryVehicle>();
    public List<Helicopter> activeHelicopters = new List<Helicopter>();
    public List<Helicopter> inactiveHelicopters = new List<Helicopter>();
    /// <summary>
    /// Counters kept alongside the lists; activeHostileCount goes up and down for both hostile and
    /// ghost vehicles, so the threat cap limits their sum.
    /// </summary>
    int activeNonHostileCount = 0;
    int activeHostileCount = 0;
    int activeHelicopterCount = 0;

    const int MAX_NON_HOSTILE_VEHICLES = 50;
    const int MAX_HOSTILE_VEHICLES = 50;
    const int MAX_HELICOPTERS = 5;
    /// <summary>
    /// Seconds until the next military spawn attempt; it counts down only while under the cap and
    /// is reset to 0.5 only after a successful spawn, so a failed attempt is retried on the next
    /// frame.
    /// </summary>
    float militarySpawnTime = 0f;

    /// <summary>
    /// Pre-instantiates exactly one instance per prefab into the matching inactive pool, parented
    /// under this manager and parked at a random whole x from 0 to 999 at y -10000, with a fixed z
    /// per kind.
    /// </summary>
    void Start()
    {
        Quaternion modelRotation = Quaternion.Euler(0, 0f, 0);
        for (int i = 0; i < nonHostilePrefabs.Length; i++)
        {
            GameObject v = Instantiate(nonHostilePrefabs[i], new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 0), modelRotation);
            Vehicle vehicle = v.GetComponent<Vehicle>();
            inactiveNonHostileVehicles.Add(vehicle);
            vehicle.transform.parent = transform;
        }
        for (int i = 0; i < hostilePrefabs.Length; i++)
        {
            GameObject v = Instantiate(hostilePrefabs[i].gameObject, new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 3), modelRotation);
            MilitaryVehicle vehicle = v.GetComponent<MilitaryVehicle>();
            inactiveHostileVehicles.Add(vehicle);
            vehicle.transform.parent = transform;
        }
        for (int i = 0; i < ghostPrefabs.Length; i++)
        {
            GameObject v = Instantiate(ghostPrefabs[i].gameObject, new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 3), modelRotation);
            MilitaryVehicle vehicle = v.GetComponent<MilitaryVehicle>();
            inactiveGhostVehicles.Add(vehicle);
            vehicle.transform.parent = transform;
        }
        for (int i = 0; i < helicopterPrefabs.Length; i++)
        {
            GameObject v = Instantiate(helicopterPrefabs[i].gameObject, new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 6), modelRotation);
            Helicopter vehicle = v.GetComponent<Helicopter>();
            inactiveHelicopters.Add(vehicle);
            vehicle.transform.parent = transform;
        }
    }


    /// <summary>
    /// Makes 50 civilian spawn attempts with firstSpawn set, which lets the player's own tile and
    /// spots closer than 100 units qualify; any attempt can fail quietly, so fewer than 50 may
    /// appear.
    /// </summary>
    public void SpawnStartingVehicles(List<Tile> tiles, TileLocation playerTileLocation, Vector3 playerLocation, bool CanSpawnNonHostile)
    {
        if (CanSpawnNonHostile)
        {
            for (int i = 0; i < MAX_NON_HOSTILE_VEHICLES; i++)
            {
                SpawnNonHostileVehicle(tiles, playerTileLocation, playerLocation, true);
            }
        }
    }

    /// <summary>
    /// Returns every active vehicle of all four kinds to its pool, calling Reset and parking it.
    /// </summary>
    public void ClearAllCars()
    {
        // The loops only copy entries into the pools; the active lists are emptied in one step
        // afterwards and the counters are set to zero.
        for (int i = activeHostileVehicles.Count - 1; i >= 0; i--)
        {
            inactiveHostileVehicles.Add(activeHostileVehicles[i]);
            activeHostileVehicles[i].Reset();
            activeHostileVehicles[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 0);
        }

        for (int i = activeNonHostileVehicles.Count - 1; i >= 0; i--)
        {
            inactiveNonHostileVehicles.Add(activeNonHostileVehicles[i]);
            activeNonHostileVehicles[i].Reset();
            activeNonHostileVehicles[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 3);
        }

        for (int i = activeHelicopters.Count - 1; i >= 0; i--)
        {
            inactiveHelicopters.Add(activeHelicopters[i]);
            activeHelicopters[i].Reset();
            activeHelicopters[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 6);
        }

        for (int i = activeGhostVehicles.Count - 1; i >= 0; i--)
        {
            inactiveGhostVehicles.Add(activeGhostVehicles[i]);
            activeGhostVehicles[i].Reset();
            activeGhostVehicles[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 0);
        }

        activeHostileVehicles.Clear();
        activeNonHostileVehicles.Clear();
        activeHelicopters.Clear();
        activeGhostVehicles.Clear();
        activeNonHostileCount = 0;
        activeHostileCount = 0;
        activeHelicopterCount = 0;
    }

    /// <summary>
    /// The player's y is zeroed before the distance checks and before it is passed to the spawn
    /// methods; vehicle positions keep their own y.
    /// </summary>
    public void MyUpdate(List<Tile> tiles, TileLocation playerTileLocation, Vector3 playerLocation, float threatLevel
        , Transform playerTransform, bool CanSpawnNonHostile, bool canSpawnHelis, bool canSpawnGhosts)
    {
        playerLocation.y = 0;
        //Disable Far Away Hostile Vehicles
        for (int i = activeHostileVehicles.Count - 1; i >= 0; i--)
        {
            float distToPlayer = (playerLocation - activeHostileVehicles[i].transform.position).magnitude;
            // The vehicle's own MyUpdate is the first operand, so it runs every frame whatever the
            // distance; a false result recycles the vehicle. So does being over 200 units away, or
            // being stuck for more than 1 s while over 100 away. For example, stuckTime 1.5 at 150
            // units is recycled, but at 80 units it stays.
            if (!activeHostileVehicles[i].MyUpdate(tiles, playerLocation, playerTransform) || distToPlayer > 200 || (activeHostileVehicles[i].stuckTime > 1f && distToPlayer > 100))
            {
                inactiveHostileVehicles.Add(activeHostileVehicles[i]);
                activeHostileVehicles[i].Reset();
                activeHostileVehicles[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 0);
                // Iterating backwards keeps RemoveAt from shifting entries that have not been
                // visited yet.
                activeHostileVehicles.RemoveAt(i);
                activeHostileCount--;
            }
        }
        //Disable Far Away Ghosts
        for (int i = activeGhostVehicles.Count - 1; i >= 0; i--)
        {
            float distToPlayer = (playerLocation - activeGhostVehicles[i].transform.position).magnitude;
            if (!activeGhostVehicles[i].MyUpdate(tiles, playerLocation, playerTransform) || distToPlayer > 200 || (activeGhostVehicles[i].stuckTime > 1f && distToPlayer > 100))
            {
                inactiveGhostVehicles.Add(activeGhostVehicles[i]);
                activeGhostVehicles[i].Reset();
                activeGhostVehicles[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 0);
                activeGhostVehicles.RemoveAt(i);
                // Ghosts decrement the shared hostile counter, because SpawnGhost incremented it.
                activeHostileCount--;
            }
        }
        //Disable Far Away Non Hostile Vehicles
        for (int i = activeNonHostileVehicles.Count - 1; i >= 0; i--)
        {
            float distToPlayer = (playerLocation - activeNonHostileVehicles[i].transform.position).magnitude;
            // Civilians are recycled beyond 150 units and have no stuck rule.
            if (!activeNonHostileVehicles[i].MyUpdate(tiles, playerLocation, playerTransform) || distToPlayer > 150)
            {
                inactiveNonHostileVehicles.Add(activeNonHostileVehicles[i]);

                activeNonHostileVehicles[i].Reset();
                activeNonHostileVehicles[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 3);
                activeNonHostileVehicles.RemoveAt(i);
                activeNonHostileCount--;
            }
        }
        //Disable Far Away Helicopters
        for (int i = activeHelicopters.Count - 1; i >= 0; i--)
        {
            float distToPlayer = (playerLocation - activeHelicopters[i].transform.position).magnitude;
            // Helicopters get the widest range, 350 units, which matches their 300-unit spawn
            // ring.
            if (!activeHelicopters[i].MyUpdate(tiles, playerLocation, playerTransform) || distToPlayer > 350)
            {
                inactiveHelicopters.Add(activeHelicopters[i]);
                activeHelicopters[i].Reset();
                activeHelicopters[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 6);
                activeHelicopters.RemoveAt(i);
                activeHelicopterCount--;
            }
        }

        // The threat level is truncated and multiplied by 5 to set the military cap and to shrink
        // the civilian cap. For example, threatLevel 3.7 gives 15, so there are at most 15
        // military vehicles and 50 - 15 = 35 civilians; at 10 or more, civilians stop spawning.
        float threatNumber = (((int)threatLevel) * 5);
        float maxNonHostile = MAX_NON_HOSTILE_VEHICLES - threatNumber;
        //Check For Spawning 
        if (CanSpawnNonHostile && activeNonHostileCount < MAX_NON_HOSTILE_VEHICLES && activeNonHostileCount < maxNonHostile)
        {
            // At most one civilian spawn attempt is made per frame.
            SpawnNonHostileVehicle(tiles, playerTileLocation, playerLocation);
        }
        // When ghosts are allowed, only ghosts spawn and regular hostiles are skipped; both
        // branches share militarySpawnTime, so successful spawns come at least 0.5 s apart.
        if (canSpawnGhosts)
        {
            if (activeHostileCount < MAX_HOSTILE_VEHICLES && activeHostileCount < threatNumber)
            {
                militarySpawnTime = militarySpawnTime - Time.deltaTime;
                if (militarySpawnTime <= 0)
                {
                    if (SpawnGhost(tiles, playerTileLocation, playerLocation, playerTransform))
                    {
                        militarySpawnTime = .5f;
                    }
                }
            }
        }
        else if (activeHostileCount < MAX_HOSTILE_VEHICLES && activeHostileCount < threatNumber)
        {
            militarySpawnTime = militarySpawnTime - Time.deltaTime;
            if (militarySpawnTime <= 0)
            {
                if (SpawnHostileVehicle(tiles, playerTileLocation, playerLocation, playerTransform))
                {
                    militarySpawnTime = .5f;
                }
            }
        }
        if (canSpawnHelis)
        {
            // This cap reads GameData.threatLevel, not the threatLevel parameter. At 7 it allows
            // fewer than 2 helicopters; at 5 or below it allows none. Apart from the per-frame
            // call there is no timer.
            if (activeHelicopterCount < MAX_HELICOPTERS && activeHelicopterCount < (GameData.threatLevel - 5))
            {
                SpawnHelicopter(playerLocation);
            }
        }
    }

    /// <summary>
    /// Recycles every active civilian one at a time, removing it from the list and decrementing the
    /// counter for each.
    /// </summary>
    internal void RemoveNonHostileCars()
    {
        for (int i = activeNonHostileVehicles.Count - 1; i >= 0; i--)
        {
            inactiveNonHostileVehicles.Add(activeNonHostileVehicles[i]);
            activeNonHostileVehicles[i].Reset();
            activeNonHostileVehicles[i].transform.position = new Vector3(UnityEngine.Random.Range(0, 1000), -10000, 3);
            activeNonHostileVehicles.RemoveAt(i);
            activeNonHostileCount--;
        }
    }

    /// <summary>
    /// Takes the first pooled helicopter whose range minThreatValue &lt;= threat &lt;
    /// maxThreatValue contains GameData.threatLevel; failing that, it instantiates a random
    /// matching prefab. It returns false without spawning if none match.
    /// </summary>
    public bool SpawnHelicopter(Vector3 playerLocation)
    {
        bool spawnedMilitary = false;
        Helicopter newMilitaryVehicle = null;

        if (inactiveHelicopters.Count > 0)
        {
            // The loop stops right after the match, so the RemoveAt inside it cannot skip an
            // entry.
            for (int i = 0; i < inactiveHelicopters.Count && !spawnedMilitary; i++)
            {
                if (inactiveHelicopters[i].minThreatValue <= GameData.threatLevel && inactiveHelicopters[i].maxThreatValue > GameData.threatLevel)
                {
                    newMilitaryVehicle = inactiveHelicopters[i];
                    newMilitaryVehicle.transform.parent = transform;
                    inactiveHelicopters.RemoveAt(i);
                    spawnedMilitary = true;
                }
            }
        }
        if (!spawnedMilitary)
        {
            List<GameObject> options = new List<GameObject>();
            for (int i = 0; i < helicopterPrefabs.Length; i++)
            {
                if (helicopterPrefabs[i].minThreatValue <= GameData.threatLevel && helicopterPrefabs[i].maxThreatValue > GameData.threatLevel)
                {
                    options.Add(helicopterPrefabs[i].gameObject);
                }
            }
            if (options.Count == 0) { return false; }
            GameObject newVehicle = Instantiate(options[UnityEngine.Random.Range(0, options.Count)].gameObject);
            newMilitaryVehicle = newVehicle.GetComponent<Helicopter>();
            newMilitaryVehicle.transform.parent = transform;
        }

        // The spawn point lies 300 units from the player at a random whole-degree heading; for
        // example, a yaw of 90 rotates (0,0,300) to (300,0,0), which is then offset by the
        // player's position.
        Vector3 spawnSpot = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * new Vector3(0f, 0f, 300f);
        spawnSpot += playerLocation;

        newMilitaryVehicle.MyEnable();
        newMilitaryVehicle.SetStartHelicopterValues(spawnSpot, playerLocation);
        activeHelicopters.Add(newMilitaryVehicle);
        activeHelicopterCount++;
        return true;
    }

    public void SpawnVehiclesOnTiles(List<Tile> tiles, TileLocation playerTileLocation, Vector3 playerLocation, bool SpawnNonHostile)
    {
        if (SpawnNonHostile)
        {
            for (int i = 0; i < 10; i++)
            {
                SpawnNonHostileVehicle(tiles, playerTileLocation, playerLocation, true);
            }
        }
    }

    /// <summary>
    /// Below threat 2 the facing test is skipped, so any tile other than the player's qualifies.
    /// With a single tile, that tile is used even if the player stands on it.
    /// </summary>
    bool SpawnHostileVehicle(List<Tile> tiles, TileLocation playerTileLocation, Vector3 playerLocation, Transform playerTransform, bool firstSpawn = false, bool ignorePlayerTransform = false)
    {
        if (GameData.threatLevel < 2) { ignorePlayerTransform = true; }
        List<Tile> tilesToSpawnOn = new List<Tile>();
        if (tiles.Count == 1)
        {
            tilesToSpawnOn.Add(tiles[0]);
        }
        else
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                if (tiles[i].location != playerTileLocation)
                {
                    if (ignorePlayerTransform || tiles[i].IsInFrontOfPlayer(playerTransform))
                    {
                        tilesToSpawnOn.Add(tiles[i]);
                    }
                }
            }
        }
        if (tilesToSpawnOn.Count == 0)
        {
            return false;
        }
        Tile spawningTile = tilesToSpawnOn[UnityEngine.Random.Range(0, tilesToSpawnOn.Count)];
        // The tile is asked for a road spot using 200, and the distance to that spot is checked
        // again below.
        RoadInfo spawnSpot = spawningTile.GetVechileSpawnSpot(playerLocation, 200);
        if (spawnSpot == null)
        {
            return false;
        }

        float distToPlayerSpawn = (spawnSpot.location - playerLocation).magnitude;
        // The spot must be 100 to 200 units away, or just under 200 when firstSpawn is set, and
        // have no vehicle within 6 units. For example, a spot at 150 is accepted; one at 80 is
        // rejected unless firstSpawn is set; one at 250 is always rejected.
        if (distToPlayerSpawn > 100 || firstSpawn)
        {
            if (distToPlayerSpawn < 200 && !IsVehicleAtLocation(spawnSpot.location))
            {
                //Check inactive Vehicles
                MilitaryVehicle newMilitaryVehicle = null;
                bool spawnedMilitary = false;
                if (inactiveHostileVehicles.Count > 0)
                {
                    // The first pooled hostile whose threat window contains the current level is
                    // reused, and the loop ends on that match.
                    for (int i = 0; i < inactiveHostileVehicles.Count && !spawnedMilitary; i++)
                    {
                        if (inactiveHostileVehicles[i].minThreatValue <= GameData.threatLevel && inactiveHostileVehicles[i].maxThreatValue > GameData.threatLevel)
                        {
                            newMilitaryVehicle = inactiveHostileVehicles[i];
                            newMilitaryVehicle.transform.parent = transform;
                            inactiveHostileVehicles.RemoveAt(i);
                            spawnedMilitary = true;
                        }
                    }
                }
                if (!spawnedMilitary)
                {
                    List<GameObject> options = new List<GameObject>();
                    for (int i = 0; i < hostilePrefabs.Length; i++)
                    {
                        if (hostilePrefabs[i].minThreatValue <= GameData.threatLevel && hostilePrefabs[i].maxThreatValue > GameData.threatLevel)
                        {
                            options.Add(hostilePrefabs[i].gameObject);
                        }
                    }
                    // If no prefab fits the current threat level, nothing is created, and the
                    // caller's timer keeps running down so the attempt repeats.
                    if (options.Count == 0) { return false; }
                    GameObject newVehicle = Instantiate(options[UnityEngine.Random.Range(0, options.Count)].gameObject);
                    newMilitaryVehicle = newVehicle.GetComponent<MilitaryVehicle>();
                    newMilitaryVehicle.transform.parent = transform;
                }
                newMilitaryVehicle.transform.position = spawnSpot.location;
                newMilitaryVehicle.SetStartValues(spawnSpot, spawningTile, tiles, playerLocation);
                newMilitaryVehicle.MyEnable();
                activeHostileVehicles.Add(newMilitaryVehicle);
                activeHostileCount++;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works like SpawnHostileVehicle but uses the ghost pools. There is no low-threat facing
    /// override. The fallback picks any ghost prefab with no threat filter, and the new ghost is
    /// counted in activeHostileCount.
    /// </summary>
    bool SpawnGhost(List<Tile> tiles, TileLocation playerTileLocation, Vector3 playerLocation, Transform playerTransform, bool firstSpawn = false, bool ignorePlayerTransform = false)
    {
        List<Tile> tilesToSpawnOn = new List<Tile>();
        if (tiles.Count == 1)
        {
            tilesToSpawnOn.Add(tiles[0]);
        }
        else
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                if (tiles[i].location != playerTileLocation)
                {
                    if (ignorePlayerTransform || tiles[i].IsInFrontOfPlayer(playerTransform))
                    {
                        tilesToSpawnOn.Add(tiles[i]);
                    }
                }
            }
        }
        if (tilesToSpawnOn.Count == 0)
        {
            return false;
        }
        Tile spawningTile = tilesToSpawnOn[UnityEngine.Random.Range(0, tilesToSpawnOn.Count)];
        RoadInfo spawnSpot = spawningTile.GetVechileSpawnSpot(playerLocation, 200);
        if (spawnSpot == null)
        {
            return false;
        }
        float distToPlayerSpawn = (spawnSpot.location - playerLocation).magnitude;
        if (distToPlayerSpawn > 100 || firstSpawn)
        {
            if (distToPlayerSpawn < 200 && !IsVehicleAtLocation(spawnSpot.location))
            {
                MilitaryVehicle newMilitaryVehicle = null;
                bool spawnedMilitary = false;
                if (inactiveGhostVehicles.Count > 0)
                {
                    for (int i = 0; i < inactiveGhostVehicles.Count && !spawnedMilitary; i++)
                    {
                        if (inactiveGhostVehicles[i].minThreatValue <= GameData.threatLevel && inactiveGhostVehicles[i].maxThreatValue > GameData.threatLevel)
                        {
                            newMilitaryVehicle = inactiveGhostVehicles[i];
                            newMilitaryVehicle.transform.parent = transform;
                            inactiveGhostVehicles.RemoveAt(i);
                            spawnedMilitary = true;
                        }
                    }
                }
                if (!spawnedMilitary)
                {
                    GameObject vehicleObj = Instantiate(ghostPrefabs[UnityEngine.Random.Range(0, ghostPrefabs.Length)].gameObject);
                    newMilitaryVehicle = vehicleObj.GetComponent<MilitaryVehicle>();
                    newMilitaryVehicle.transform.parent = transform;
                }
                newMilitaryVehicle.transform.position = spawnSpot.location;
                newMilitaryVehicle.SetStartValues(spawnSpot, spawningTile, tiles, playerLocation);
                newMilitaryVehicle.MyEnable();
                activeGhostVehicles.Add(newMilitaryVehicle);
                activeHostileCount++;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks a random tile other than the player's, or any tile when firstSpawn is set, and asks it
    /// for a spot with 150. The spot must be 100 to 145 units away (under 145 on first spawn) and
    /// have no vehicle within 6 units. Failures return silently, so callers cannot tell whether a
    /// vehicle appeared.
    /// </summary>
    void SpawnNonHostileVehicle(List<Tile> tiles, TileLocation playerTileLocation, Vector3 playerLocation, bool firstSpawn = false)
    {
        List<Tile> tilesToSpawnOn = new List<Tile>();
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].location != playerTileLocation || firstSpawn)
            {
                tilesToSpawnOn.Add(tiles[i]);
            }
        }
        if (tilesToSpawnOn.Count == 0)
        {
            return;
        }
        Tile spawningTile = tilesToSpawnOn[UnityEngine.Random.Range(0, tilesToSpawnOn.Count)];
        RoadInfo spawnSpot = spawningTile.GetVechileSpawnSpot(playerLocation, 150);
        if (spawnSpot == null)
        {
            return;
        }

        float distToPlayerSpawn = (spawnSpot.location - playerLocation).magnitude;
        if (distToPlayerSpawn > 100 || firstSpawn)
        {
            if (distToPlayerSpawn < 145 && !IsVehicleAtLocation(spawnSpot.location))
            {
                //Check inactive Vehicles
                Vehicle newVehicle;
                if (inactiveNonHostileVehicles.Count > 0)
                {
                    // The civilian pool is taken from the front with no type or threat filter; a
                    // random prefab is instantiated only when the pool is empty.
                    newVehicle = inactiveNonHostileVehicles[0];
                    newVehicle.transform.parent = transform;
                    inactiveNonHostileVehicles.RemoveAt(0);
                }
                else
                {
                    GameObject vehicleObj = Instantiate(nonHostilePrefabs[UnityEngine.Random.Range(0, nonHostilePrefabs.Length)]);
                    newVehicle = vehicleObj.GetComponent<Vehicle>();
                    newVehicle.transform.parent = transform;
                }
                newVehicle.transform.position = spawnSpot.location;
                newVehicle.SetStartValues(spawnSpot, spawningTile, tiles, playerLocation);
                newVehicle.MyEnable();
                activeNonHostileVehicles.Add(newVehicle);
                activeNonHostileCount++;
            }
        }
    }

    /// <summary>
    /// Reports whether any active civilian or hostile vehicle is within 6 units of the location;
    /// ghost and helicopter positions are not checked.
    /// </summary>
    bool IsVehicleAtLocation(Vector3 location)
    { 

        for (int i = 0; i < activeNonHostileVehicles.Count; i++)
        {
            if ((location - activeNonHostileVehicles[i].transform.position).magnitude < 6)
            {
                return true;
            }
        }

        for (int i = 0; i < activeHostileVehicles.Count; i++)
        {
            if ((location - activeHostileVehicles[i].transform.position).magnitude < 6)
            {
                return true;
            }
        }

        return false;
    }
}
