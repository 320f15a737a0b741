// Stand-in for MiniJSON, a JSON reader that no registry serves; it hands on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Objects become dictionaries, arrays lists, whole numbers long; text that is not JSON throws.
        public static object Deserialize(string json)
        {
            using (var document = JsonDocument.Parse(json))
            {
                return Convert(document.RootElement);
            }
        }

        private static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out var whole) ? whole : (object)element.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
