using System.Globalization;
using System.Text;

/// <summary>
/// Writes one "key":value pair of the level data format (BuildingPiece.GetJson, PropPiece.GetJson).
/// </summary>
public static class JSONParsing
{
    public static void AppendKeyValueJSONPair(string key, string value, StringBuilder sb)
    {
        sb.Append('"').Append(key).Append("\":\"").Append(value).Append('"');
    }

    public static void AppendKeyValueJSONPair(string key, float value, StringBuilder sb)
    {
        sb.Append('"').Append(key).Append("\":").Append(value.ToString(CultureInfo.InvariantCulture));
    }
}

// BuildingPiece reaches JSONParsing through `using REUtility;` and PropPiece through `using DalmeZa;`.
namespace REUtility
{
}

namespace DalmeZa
{
}
