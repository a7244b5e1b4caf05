// Stand-in for the third-party JSON helper (MiniJSON) that src/ names, handing the work on to
// System.Text.Json. Objects decode to Hashtable, arrays to ArrayList, numbers to double.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

namespace ThirdParty
{
    /// <summary>
    /// Turns JSON text into Hashtable, ArrayList, string, double, bool or null through
    /// System.Text.Json, and writes such values back. On the way out, dictionaries become objects,
    /// other enumerables become arrays, and enums become strings.
    /// </summary>
    public static class MiniJSON
    {
        /// <summary>Decodes JSON text; null when it is not valid JSON.</summary>
        public static object jsonDecode(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return Decode(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Hashtable t = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject()) t[p.Name] = Decode(p.Value);
                    return t;
                case JsonValueKind.Array:
                    ArrayList a = new ArrayList();
                    foreach (JsonElement i in e.EnumerateArray()) a.Add(Decode(i));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>Encodes dictionaries, lists, strings, numbers, booleans and null.</summary>
        public static string jsonEncode(object json)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    Encode(w, json);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void Encode(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case IDictionary d:
                    w.WriteStartObject();
                    foreach (DictionaryEntry p in d) { w.WritePropertyName(Convert.ToString(p.Key)); Encode(w, p.Value); }
                    w.WriteEndObject();
                    break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object i in list) Encode(w, i);
                    w.WriteEndArray();
                    break;
                case char c: w.WriteStringValue(c.ToString()); break;
                default:
                    if (v is IConvertible && !(v is Enum)) w.WriteNumberValue(Convert.ToDouble(v));
                    else w.WriteStringValue(v.ToString());
                    break;
            }
        }
    }

    public static class MiniJsonExtensions
    {
        /// <summary>The object a JSON text holds; null when it is no valid JSON object.</summary>
        public static Hashtable hashtableFromJson(this string json) { return MiniJSON.jsonDecode(json) as Hashtable; }
        public static string toJson(this Hashtable obj) { return MiniJSON.jsonEncode(obj); }
    }
}
