using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads a world's level data (the TextAsset at GetJSONFILE) into TileData, and finds the building
/// and prop prefabs that the level data names.
/// </summary>
public abstract class TileLoader : MonoBehaviour
{
    public BuildingPiece[] buildingPrefabs;
    public PropPiece[] propPrefabs;
    public Pumpkin pumpkinPrefab;

    private class LevelData
    {
        public List<TileData> tiles = new List<TileData>();
    }

    protected abstract string GetJSONFILE();

    public List<TileData> LoadTiles()
    {
        TextAsset json = Resources.Load<TextAsset>(GetJSONFILE());
        return JsonConvert.DeserializeObject<LevelData>(json.text).tiles;
    }

    public BuildingPiece GetBuildingPrefab(string pieceName)
    {
        foreach (BuildingPiece b in buildingPrefabs)
        {
            if (b.name == pieceName)
            {
                return b;
            }
        }
        return null;
    }

    public PropPiece GetPropPrefab(string pieceName)
    {
        foreach (PropPiece p in propPrefabs)
        {
            if (p.name == pieceName)
            {
                return p;
            }
        }
        return null;
    }
}
