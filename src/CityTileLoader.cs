/*
 * Gives the base TileLoader the resource path of the city level data.
 */
using UnityEngine;


public class CityTileLoader : TileLoader
{
    protected override string GetJSONFILE()
    {
        return "JSON/LevelDataCity";
    }

}
