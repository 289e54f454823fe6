using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A civilian car (VehicleManager.nonHostilePrefabs). It drives on the right-hand lane from junction
/// to junction, turning along a Bezier curve, waits behind whatever is in front, and explodes when
/// the monster reaches it. MyUpdate returns false once it has nowhere to drive or its wreck has
/// burnt out.
/// </summary>
public class Car : Vehicle
{
    public const float LaneOffset = CAR_WIDTH * 0.75f;
    public float wreckTime = 3f;

    private Vector3 turnStart;
    private Vector3 turnMid;
    private Vector3 turnEnd;
    private float turnLength;
    private float turnPerc;

    public override void SetStartValues(RoadInfo spawnSpot, Tile StartTile, List<Tile> tiles, Vector3 playerLocation)
    {
        Reset();
        isHostile = false;
        currentDirection = spawnSpot.direction;
        prevDirection = currentDirection;
        transform.position = spawnSpot.location + Lane(currentDirection);
        Face(RoadInfo.Step(currentDirection));
        // Assigned twice so that no junction of an earlier drive stays behind as the previous one.
        targetJunction = null;
        targetJunction = GetTargetJunction(currentDirection, spawnSpot, StartTile, tiles);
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
        if (IsSomethingInFront())
        {
            return true;
        }
        Drive(tiles, playerLocation);
        return true;
    }

    /// <summary>
    /// True once the monster has reached the car: it explodes, then its wreck burns for wreckTime
    /// (burning says whether it still does).
    /// </summary>
    protected bool Wrecked(Vector3 playerLocation, out bool burning)
    {
        burning = true;
        if (hasExploded)
        {
            deathTime += Time.deltaTime;
            burning = deathTime < wreckTime;
            return true;
        }
        if (ShouldExplode())
        {
            hasExploded = true;
            Explode(playerLocation);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves one frame along the road; returns the distance moved.
    /// </summary>
    protected float Drive(List<Tile> tiles, Vector3 playerLocation)
    {
        float move = speed * Time.deltaTime;
        Vector3 before = transform.position;
        if (turning)
        {
            turnPerc += move / turnLength;
            if (turnPerc >= 1f)
            {
                turnPerc = 1f;
                turning = false;
            }
            Vector3 next = GetBezier(turnStart, turnMid, turnEnd, turnPerc);
            Face(next - transform.position);
            transform.position = next;
            return (transform.position - before).magnitude;
        }

        Vector3 step = RoadInfo.Step(currentDirection);
        Vector3 target = targetJunction.location + Lane(currentDirection);
        float left = Vector3.Dot(target - transform.position, step);
        if (left > move)
        {
            transform.position += step * move;
            return move;
        }

        // At the junction: pick the next road and turn into it.
        RoadInfo junction = targetJunction;
        prevDirection = currentDirection;
        currentDirection = ChooseDirection(junction, playerLocation);
        targetJunction = GetTargetJunction(currentDirection, junction, GetCurrentTile(tiles), tiles);
        turnStart = transform.position;
        turnMid = junction.location + Lane(prevDirection) + Lane(currentDirection);
        turnEnd = junction.location + Lane(currentDirection) + RoadInfo.Step(currentDirection) * CAR_WIDTH * 2f;
        turnLength = Mathf.Max(1f, (turnMid - turnStart).magnitude + (turnEnd - turnMid).magnitude);
        turnPerc = 0;
        turning = true;
        return left;
    }

    /// <summary>
    /// Any road out of the junction but the one it came along; back the same way only at a dead
    /// end.
    /// </summary>
    protected virtual RoadInfo.Direction ChooseDirection(RoadInfo junction, Vector3 playerLocation)
    {
        List<RoadInfo.Direction> options = junction.exits.FindAll(d => d != RoadInfo.Opposite(currentDirection));
        if (options.Count == 0)
        {
            return RoadInfo.Opposite(currentDirection);
        }
        return options[Random.Range(0, options.Count)];
    }

    protected static Vector3 Lane(RoadInfo.Direction direction)
    {
        return Vector3.Cross(Vector3.up, RoadInfo.Step(direction)) * LaneOffset;
    }

    /// <summary>
    /// The models' fronts face their local -Z, so the back points along the way of travel's
    /// opposite.
    /// </summary>
    protected void Face(Vector3 travel)
    {
        travel.y = 0;
        if (travel.sqrMagnitude > 1e-6f)
        {
            transform.rotation = Quaternion.LookRotation(-travel);
        }
    }
}
