using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point on the roads: a junction, with the directions its roads leave in, or a spawn spot,
/// facing the way a car placed there drives. Locations are world positions on the road's centre
/// line.
/// </summary>
public class RoadInfo
{
    public enum Direction
    {
        NORTH,
        SOUTH,
        EAST,
        WEST
    }

    public Vector3 location;
    public Direction direction;
    public List<Direction> exits = new List<Direction>();

    public RoadInfo(Vector3 location, Direction direction)
    {
        this.location = location;
        this.direction = direction;
    }

    /// <summary>
    /// A unit step in the direction: NORTH is +z and EAST is +x, as tile locations count.
    /// </summary>
    public static Vector3 Step(Direction direction)
    {
        switch (direction)
        {
            case Direction.NORTH:
                return Vector3.forward;
            case Direction.SOUTH:
                return Vector3.back;
            case Direction.EAST:
                return Vector3.right;
            default:
                return Vector3.left;
        }
    }

    public static Direction Opposite(Direction direction)
    {
        switch (direction)
        {
            case Direction.NORTH:
                return Direction.SOUTH;
            case Direction.SOUTH:
                return Direction.NORTH;
            case Direction.EAST:
                return Direction.WEST;
            default:
                return Direction.EAST;
        }
    }
}
