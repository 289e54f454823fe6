/*
 * Shared base for vehicles driving a road network laid out on 200-unit square tiles; subclasses
 * supply SetStartValues and MyUpdate and build their behaviour from the protected helpers here.
 * Those helpers find the next junction in the current tile or the one ahead, probe for vehicles
 * and buildings with rays and spheres, and test whether the player is in view or close enough to
 * trigger an explosion. Destruction runs through BlowUp or BlowUpVehicle, which guard on
 * hasExploded and then call Explode to score, spawn effects, free the rigidbody and darken
 * materials. Reset undoes that state and MyEnable turns the audio back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Vehicle : MonoBehaviour
{
    public const float CAR_WIDTH = 4.2f;

    [System.NonSerialized]
    public bool isHostile;
    public float minThreatValue = 1f;
    public float maxThreatValue = 100f;
    public float speed = 10f;

    /// <summary>
    /// Not serialized, so the inspector never overrides 0.05; each Explode call adds it to
    /// GameData.threatLevel.
    /// </summary>
    [System.NonSerialized]
    public float threatValue = 0.05f;

    /// <summary>
    /// Not serialized like threatValue; each Explode call adds it to GameData.score.
    /// </summary>
    [System.NonSerialized]
    public int score = 30;
    protected RoadInfo.Direction prevDirection;
    public RoadInfo.Direction currentDirection;
    protected RoadInfo previousJunction;
    private RoadInfo m_TargetJunction;
    protected bool hasExploded = false;
    protected float deathTime = 0f;
    private AudioSource audioSource;
    protected bool turning;
    public BoxCollider boxCollider;

    public Material darkMaterial;
    public Material startMaterial;

    public AVAchievementID.AchievementType achievementType;

    public abstract void SetStartValues(RoadInfo spawnSpot, Tile StartTile, List<Tile> tiles, Vector3 playerLocation);

    public abstract bool MyUpdate(List<Tile> tiles, Vector3 playerLocation, Transform playerTransform);

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Every assignment moves the old target into previousJunction, so assigning the same junction
    /// twice makes previousJunction equal to it; OnJunction measures against that field.
    /// </summary>
    protected RoadInfo targetJunction
    {
        get
        {
            return m_TargetJunction;
        }
        set
        {
            previousJunction = m_TargetJunction;
            m_TargetJunction = value;
        }
    }

    public void MyEnable()
    {
        if (audioSource != null)
        {
            audioSource.enabled = true;
        }
    }

    /// <summary>
    /// Asks the current tile first, then only the one adjacent tile ahead; that neighbour is picked
    /// from the currentDirection field, while the direction argument is only passed to
    /// GetNextJunction. Returns null when the vehicle is off every listed tile or neither tile has
    /// a match.
    /// </summary>
    protected RoadInfo GetTargetJunction(RoadInfo.Direction direction, RoadInfo currentJunction, Tile currentTile, List<Tile> tiles)
    {
        if (currentTile == null)
        {
            return null;
        }

        RoadInfo info;

        // check the junction in this tile
        info = currentTile.GetNextJunction(direction, currentJunction);
        if (info == null)
        {
            // there is no junction in this tile, lets check the next tile ahead.
            Tile nextTile = null;
            // TileLocation takes (x, z) as in GetCurrentTile, so north steps +z and east steps +x.
            switch (currentDirection)
            {
                case RoadInfo.Direction.NORTH:
                    nextTile = GetTileAt(currentTile.location.Add(new TileLocation(0, 1)), tiles);
                    break;
                case RoadInfo.Direction.SOUTH:
                    nextTile = GetTileAt(currentTile.location.Add(new TileLocation(0, -1)), tiles);
                    break;
                case RoadInfo.Direction.EAST:
                    nextTile = GetTileAt(currentTile.location.Add(new TileLocation(1, 0)), tiles);
                    break;
                case RoadInfo.Direction.WEST:
                    nextTile = GetTileAt(currentTile.location.Add(new TileLocation(-1, 0)), tiles);
                    break;
            }

            if (nextTile != null)
            {
                info = nextTile.GetNextJunction(direction, currentJunction);
            }
        }

        return info;
    }

    /// <summary>
    /// Linear scan returning the first tile whose location equals loc, or null.
    /// </summary>
    private Tile GetTileAt(TileLocation loc, List<Tile> tiles)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].location.Equals(loc))
            {
                return tiles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Maps world x and z to 200-unit tile indices; the int cast truncates toward zero, so negative
    /// coordinates are shifted down one tile first. x = -50 becomes -250 / 200 = -1.25 and casts to
    /// -1, rather than 0, which is the tile for 0..200; x = 350 gives 1.
    /// </summary>
    protected Tile GetCurrentTile(List<Tile> tiles)
    {
        Vector3 tLoc = transform.position;
        if (tLoc.x < 0)
            tLoc.x -= 200;
        if (tLoc.z < 0)
            tLoc.z -= 200;

        tLoc.x = tLoc.x / 200;
        tLoc.z = tLoc.z / 200;

        TileLocation loc = new TileLocation((int)tLoc.x, (int)tLoc.z);
        return GetTileAt(loc, tiles);
    }

    /// <summary>
    /// Restores the pre-explosion state: audio off, rigidbody kinematic again so physics stops
    /// moving it, death flags cleared and every child renderer set back to its start material.
    /// </summary>
    public void Reset()
    {
        if (audioSource != null)
        {
            audioSource.enabled = false;
        }

        turning = false;
        GetComponent<Rigidbody>().isKinematic = true;

        deathTime = 0f;
        hasExploded = false;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // A handler added here records the renderer's current shared material as its start
                // material, so whichever of Reset and Explode first reaches a renderer decides
                // what is restored later.
                ChildMaterialHandler handler = renderers[i].gameObject.GetComponent<ChildMaterialHandler>();
                if (handler == null)
                {
                    handler = renderers[i].gameObject.AddComponent<ChildMaterialHandler>();
                    handler.StartMaterial = renderers[i].sharedMaterial;
                }
                handler.SetToStartMaterial();
            }
        }
    }

    /// <summary>
    /// The vehicle's front is its local -z (yaw + 180 in IsSomethingInFront), so yaw + 170 casts an
    /// 18-unit ray 10 degrees to one side of straight ahead; IsSomethingInFrontRight uses + 190 for
    /// the other side.
    /// </summary>
    protected bool IsSomethingInFrontLeft()
    {
        Vector3 pos = transform.position;

        float distance = 18f;
        Vector3 direction = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y + 170f, 0)) * Vector3.forward * distance;

        Debug.DrawRay(pos, direction, Color.green, 0.02f, false);

        return Physics.Raycast(pos, direction, distance, GameLayers.VehicleAndBuildingCollisionMask);
    }

    protected bool IsSomethingInFrontRight()
    {
        Vector3 pos = transform.position;

        float distance = 18f;
        Vector3 direction = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y + 190f, 0)) * Vector3.forward * distance;

        Debug.DrawRay(pos, direction, Color.green, 0.02f, false);

        return Physics.Raycast(pos, direction, distance, GameLayers.VehicleAndBuildingCollisionMask);
    }

    /// <summary>
    /// Ray along local -x using only the yaw, of length 4 plus half the collider's z size, e.g. 8
    /// for a collider 8 long.
    /// </summary>
    protected bool IsSomethingToLeft()
    {
        Vector3 pos = transform.position;

        float distance = 4f + (boxCollider.size.z / 2f);
        Vector3 direction = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y, 0)) * Vector3.left * distance;

        Debug.DrawRay(pos, direction, Color.green, 0.02f, false);

        return Physics.Raycast(pos, direction, distance, GameLayers.VehicleAndBuildingCollisionMask);
    }

    /// <summary>
    /// The centre ray reaches range plus half the collider length ahead, e.g. 4 + 8 / 2 = 8 with
    /// the default range. With checkSides, two more rays start at the front corners, 1 unit up, and
    /// run 4.5 local units further forward along each side; any hit returns true.
    /// </summary>
    protected bool IsSomethingInFront(bool checkSides = false, float range = 4f)
    {
        Vector3 pos = transform.position;

        float distance = range + (boxCollider.size.z / 2f);
        Vector3 direction = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y + 180, 0)) * Vector3.forward * distance;

        Debug.DrawRay(pos, direction, Color.green, 0.02f, false);

        if (Physics.Raycast(pos, direction, distance, GameLayers.VehicleAndBuildingCollisionMask))
        {
            return true;
        }

        if (checkSides)
        {
            Vector3 lStartPoint = transform.TransformPoint(new Vector3(-boxCollider.size.x / 2f, 1.0f, -boxCollider.size.z / 2f));
            Vector3 lEndPoint = transform.TransformPoint(new Vector3(-boxCollider.size.x / 2f, 1.0f, (-boxCollider.size.z / 2f) + 4.5f));
            distance = (lStartPoint - lEndPoint).magnitude;
            // lEndPoint lies 4.5 behind the corner, so start minus end points forward and the ray
            // runs ahead of the corner, not back along the body.
            direction = lStartPoint - lEndPoint;

            Debug.DrawRay(lStartPoint, direction, Color.green, 0.02f, false);

            if (Physics.Raycast(lStartPoint, direction, distance, GameLayers.VehicleAndBuildingCollisionMask))
            {
                return true;
            }

            Vector3 rStartPoint = transform.TransformPoint(new Vector3(boxCollider.size.x / 2, 1.0f, -boxCollider.size.z / 2f));
            Vector3 rEndPoint = transform.TransformPoint(new Vector3(boxCollider.size.x / 2f, 1.0f, (-boxCollider.size.z / 2f) + 4.5f));

            distance = (rStartPoint - rEndPoint).magnitude;
            direction = rStartPoint - rEndPoint;

            Debug.DrawRay(rStartPoint, direction, Color.green, 0.02f, false);

            return Physics.Raycast(rStartPoint, direction, distance, GameLayers.VehicleAndBuildingCollisionMask);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A car explodes when anything on the player layer comes within 6 units of its centre.
    /// </summary>
    protected bool ShouldExplode()
    {
        return Physics.CheckSphere(transform.position, 6f, GameLayers.PlayerCollisionMask);
    }

    /// <summary>
    /// Does not test or set hasExploded; BlowUp and BlowUpVehicle do that. The rigidbody is made
    /// non-kinematic before AddExplosionForce because kinematic bodies ignore forces; the push
    /// comes from 4 units below playerLocation with radius 10.
    /// </summary>
    protected void Explode(Vector3 playerLocation)
    {
        GameData.score += score;

        AVAchievementManager.Instance.AddProgressToAchievements(achievementType, 1);

        GameData.threatLevel += threatValue;

        GameObject explosion = FXManager.Instance.GetCarExplosion(true);
        // The effect sits half the collider height above the vehicle's pivot.
        explosion.transform.position = transform.position + new Vector3(0, boxCollider.size.y / 2f, 0);

        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().AddExplosionForce(4000f, playerLocation + new Vector3(0, -4, 0), 10f);
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            ChildMaterialHandler handler = renderers[i].gameObject.GetComponent<ChildMaterialHandler>();
            if (handler == null)
            {
                handler = renderers[i].gameObject.AddComponent<ChildMaterialHandler>();
                handler.StartMaterial = renderers[i].sharedMaterial;
            }
            handler.SetToDestroyedMaterial(darkMaterial);
        }

        if (audioSource != null)
        {
            audioSource.enabled = false;
        }
    }

    protected bool IsVehicleInFront()
    {
        Vector3 pos = transform.position;

        // transform.forward is local +z, so pos - boxEnd points along -z, the front, for half the
        // length plus 4.5; the start is raised 1 unit only after the direction is taken, so the
        // ray stays parallel to it.
        Vector3 boxEnd = transform.position + transform.forward * (boxCollider.size.z / 2f + 4.5f);
        Vector3 direction = pos - boxEnd;

        float distance = direction.magnitude;
        pos.y += 1f;

        Debug.DrawRay(pos, direction, Color.green, 0.02f, false);

        // Only the vehicle layers count here, unlike the wider mask used by the obstacle checks.
        return Physics.Raycast(pos, direction, distance, GameLayers.VehicleCollisionMask);
    }

    /// <summary>
    /// True when any collider on a vehicle layer lies within 2 units of the junction point; the
    /// line is debug drawing only.
    /// </summary>
    protected bool IsSomethingInIntersection(RoadInfo junction)
    {
        Debug.DrawLine(transform.position, junction.location);
        return Physics.CheckSphere(junction.location, 2f, GameLayers.VehicleCollisionMask);
    }

    /// <summary>
    /// Quadratic Bézier by nested Lerp: perc 0 gives start, 1 gives end, 0.5 gives 0.25 start + 0.5
    /// mid + 0.25 end. Vector3.Lerp clamps perc to 0..1.
    /// </summary>
    public Vector3 GetBezier(Vector3 start, Vector3 mid, Vector3 end, float perc)
    {
        return Vector3.Lerp(Vector3.Lerp(start, mid, perc), Vector3.Lerp(mid, end, perc), perc);
    }

    protected bool HostileVehicleNear()
    {
        return Physics.CheckSphere(transform.position, 20f, GameLayers.HostileVehicleCollisionMask);
    }

    /// <summary>
    /// Compares with the target held before the last targetJunction assignment, so this stays false
    /// until a second assignment, then is true within 10 units.
    /// </summary>
    protected bool OnJunction()
    {
        return (previousJunction != null && (previousJunction.location - transform.position).magnitude < 10f);
    }

    protected bool CanSeePlayer(Vector3 playerLocation)
    {
        Vector3 start = transform.TransformPoint(new Vector3(0, 1, -boxCollider.size.z / 2f));
        // The ray is limited to the exact distance to the player, so buildings beyond the player
        // do not hide it.
        float distance = (start - playerLocation).magnitude;
        Vector3 direc = playerLocation - start;

        Debug.DrawRay(start, direc, Color.green, 0.02f, false);

        // The player is visible when no building lies between the car's front and the player
        // position.
        return !Physics.Raycast(start, direc, distance, GameLayers.BuildingCollisionMask);
    }

    /// <summary>
    /// Delays the explosion by one second per 100 units from position, so a vehicle 250 units away
    /// explodes after 2.5 seconds.
    /// </summary>
    public void BlowUp(Vector3 position)
    {
        float dist = (position - transform.position).magnitude;
        StartCoroutine(BlowUp(position, dist));
    }

    IEnumerator BlowUp(Vector3 position, float distance)
    {
        yield return new WaitForSeconds(distance / 100);
        // Checked after the wait, so if several blasts or BlowUpVehicle reach the vehicle during
        // it, only the first explodes it.
        if (hasExploded)
        {
            yield break;
        }
        hasExploded = true;
        Explode(position);
        // Adds a second push around the same point with radius 100, on top of the radius-10 force
        // inside Explode.
        GetComponent<Rigidbody>().AddExplosionForce(4000f, position + new Vector3(0, -4, 0), 100f);
    }

    /// <summary>
    /// Immediate variant with the same hasExploded guard and without the extra radius-100 push.
    /// </summary>
    public void BlowUpVehicle(Vector3 position)
    {
        if (hasExploded)
        {
            return;
        }
        hasExploded = true;
        Explode(position);
    }
}
