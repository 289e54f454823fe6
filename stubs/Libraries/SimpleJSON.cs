// Stand-in for the SimpleJSON library: JSON.Parse(text)["key"].AsBool, handed on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) { this.token = token; }
        public JSONNode this[string key] => new JSONNode(token is JObject o ? o[key] : null);
        /// <summary>
        /// Non-boolean values give false here; SimpleJSON treats non-empty values as true.
        /// </summary>
        public bool AsBool => token != null && token.Type == JTokenType.Boolean ? (bool)token : bool.TryParse(token?.ToString(), out bool b) && b;
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) => new JSONNode(JToken.Parse(text));
    }
}
