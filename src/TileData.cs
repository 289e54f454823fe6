using System.Collections.Generic;

/// <summary>
/// The level data of one tile: the road code on each side, whether a run may start on it, its
/// buildings and props (in the form BuildingPiece.GetJson and PropPiece.GetJson write), its road
/// junctions and the spots where pumpkins can appear. Positions are local to the tile, 0 to 200.
/// </summary>
public class TileData
{
    public class Piece
    {
        public string Name;
        public float X, Y, Z;
        public float RX, RY, RZ;
        public float SX = 1, SY = 1, SZ = 1;
    }

    public class Junction
    {
        public float X, Z;
        /// <summary>The sides its roads leave by, as letters: "NSEW".</summary>
        public string Exits;
    }

    public class Spot
    {
        public float X, Z;
    }

    public int northRoads;
    public int southRoads;
    public int eastRoads;
    public int westRoads;
    public bool isStartTile;
    public List<Piece> buildings = new List<Piece>();
    public List<Piece> props = new List<Piece>();
    public List<Junction> junctions = new List<Junction>();
    public List<Spot> pumpkins = new List<Spot>();
}
