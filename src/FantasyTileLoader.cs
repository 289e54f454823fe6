/*
 * Points the base tile loader at the fantasy level data resource path.
 */
using UnityEngine;

public class FantasyTileLoader : TileLoader {

    protected override string GetJSONFILE()
    {
        return "JSON/LevelDataFantasy";
    }
}
