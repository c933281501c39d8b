// Stand-in for BestHTTP's JSON helper (namespace BestHTTP.JSON): a small encoder/decoder that the
// Socket.IO stand-in uses to write emitted arguments and its own packets. Written from scratch on
// System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace BestHTTP.JSON
{
    public static class Json
    {
        private static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// JSON text of a value: null, strings, chars, bools, numbers, enums (as numbers), dictionaries
        /// (keys as strings), sequences, JsonElements; any other object by its public properties.
        /// </summary>
        public static string Encode(object value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, WriterOptions)) Write(w, value, 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Reads JSON text into plain objects: Dictionary&lt;string, object&gt;, List&lt;object&gt;, string,
        /// long (integral numbers that fit), double, bool or null.
        /// </summary>
        public static object Decode(string json)
        {
            // Unlike BestHTTP's Decode, which gives null for malformed text and a double for every
            // number, this throws a JsonException on malformed text and returns integral numbers
            // as long.
            using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
        }

        internal static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
                    return d;
                case JsonValueKind.Array:
                    List<object> l = new List<object>();
                    foreach (JsonElement x in e.EnumerateArray()) l.Add(ToObject(x));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long n;
                    return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        private static void Write(Utf8JsonWriter w, object v, int depth)
        {
            if (depth > 64) throw new InvalidOperationException("Json.Encode: nesting too deep (a cycle?)");
            if (v == null) { w.WriteNullValue(); return; }
            if (v is string) { w.WriteStringValue((string)v); return; }
            if (v is char) { w.WriteStringValue(v.ToString()); return; }
            if (v is bool) { w.WriteBooleanValue((bool)v); return; }
            if (v is Enum) v = Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
            if (v is int || v is long || v is short || v is sbyte) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (v is uint || v is ulong || v is ushort || v is byte) { w.WriteNumberValue(Convert.ToUInt64(v)); return; }
            if (v is decimal) { w.WriteNumberValue((decimal)v); return; }
            if (v is float || v is double)
            {
                double d = Convert.ToDouble(v);
                if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNullValue(); else w.WriteNumberValue(d);
                return;
            }
            if (v is JsonElement) { ((JsonElement)v).WriteTo(w); return; }
            IDictionary dict = v as IDictionary;
            if (dict != null)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry kv in dict)
                {
                    w.WritePropertyName(Convert.ToString(kv.Key, System.Globalization.CultureInfo.InvariantCulture));
                    Write(w, kv.Value, depth + 1);
                }
                w.WriteEndObject();
                return;
            }
            IEnumerable seq = v as IEnumerable;
            if (seq != null)
            {
                w.WriteStartArray();
                foreach (object x in seq) Write(w, x, depth + 1);
                w.WriteEndArray();
                return;
            }
            JsonSerializer.Serialize(w, v, v.GetType());
        }
    }
}
