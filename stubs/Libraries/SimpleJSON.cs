// Stand-in for the SimpleJSON library: JSON.Parse(text)["key"].AsBool, handed on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) { this.token = token; }
        public JSONNode this[string key] => new JSONNode(token is JObject o ? o[key] : null);
        public JSONNode this[int index] => new JSONNode(token is JArray a && index < a.Count ? a[index] : null);
        public bool AsBool => token != null && token.Type == JTokenType.Boolean ? (bool)token : bool.TryParse(Value, out bool b) && b;
        public int AsInt => token != null && (token.Type == JTokenType.Integer || token.Type == JTokenType.Float) ? (int)token : 0;
        public string Value => token?.Type == JTokenType.String ? (string)token : token?.ToString();
        public override string ToString() => token?.ToString() ?? "";
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) => new JSONNode(JToken.Parse(text));
    }
}
