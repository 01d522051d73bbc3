// Stand-in for the public-domain MiniJSON script (MiniJSON.Json): Deserialize gives plain objects
// (Dictionary<string, object>, List<object>, string, long, double, bool, null). The parsing is handed on
// to Newtonsoft.Json; as with MiniJSON, text that does not parse gives null.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                    return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonException) { return null; }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken t in (JArray)token) list.Add(ToPlain(t));
                    return list;
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    return v is long ? v : (object)(double)token;
                case JTokenType.Float: return (double)token;
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                default: return (string)token;
            }
        }
    }
}
