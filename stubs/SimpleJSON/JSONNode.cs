// Stand-in for SimpleJSON's JSONNode, read-only, parsed by System.Text.Json.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement e;
        JSONNode(JsonElement e) { this.e = e; }

        public static JSONNode Parse(string aJSON)
        {
            try
            {
                using var doc = JsonDocument.Parse(aJSON ?? "");
                return new JSONNode(doc.RootElement.Clone());
            }
            catch (JsonException) { return null; }
        }

        public JSONNode this[string aKey] =>
            new JSONNode(e.ValueKind == JsonValueKind.Object && e.TryGetProperty(aKey, out var v) ? v : default);

        public JSONNode this[int aIndex] =>
            new JSONNode(e.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < e.GetArrayLength() ? e[aIndex] : default);

        public string Value => e.ValueKind switch
        {
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Undefined or JsonValueKind.Null => "",
            _ => e.GetRawText(),
        };

        public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;

        public int Count => e.ValueKind switch
        {
            JsonValueKind.Array => e.GetArrayLength(),
            JsonValueKind.Object => e.EnumerateObject().Count(),
            _ => 0,
        };

        public static implicit operator string(JSONNode d) => d?.Value;
    }
}
