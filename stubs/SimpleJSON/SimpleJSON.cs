// Stand-in for SimpleJSON: parses with System.Text.Json; a node gives its members by name and converts to string.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        /// <summary>
        /// A missing key gives null here, where SimpleJSON gives a placeholder node.
        /// </summary>
        public JSONNode this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var child) ? new JSONNode(child) : null;

        public static implicit operator string(JSONNode d)
        {
            if (d == null || d.element.ValueKind == JsonValueKind.Null) return null;
            return d.element.ValueKind == JsonValueKind.String ? d.element.GetString() : d.element.GetRawText();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using var doc = JsonDocument.Parse(aJSON);
            return new JSONNode(doc.RootElement.Clone());
        }
    }
}
