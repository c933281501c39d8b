// Stand-in for the SimpleJSON reader (namespace SimpleJSON): JSON.Parse and JSONNode with only the
// members the game scripts use. Written from those calls; the parsing itself is System.Text.Json's.
using System;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Parses JSON text. Empty or malformed text gives the null node (== null is true).</summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return JSONNode.Null;
            try { return JSONNode.From(JsonSerializer.Deserialize<JsonElement>(text)); }
            catch (JsonException) { return JSONNode.Null; }
        }
    }

    /// <summary>
    /// A read-only view of one JSON value. A missing key, an index out of range or a JSON null is the
    /// null node: it compares equal to null, converts to a null string, counts 0, reads 0 and gives
    /// null nodes again when indexed.
    /// </summary>
    public sealed class JSONNode
    {
        internal static readonly JSONNode Null = new JSONNode(default(JsonElement), true);

        private readonly JsonElement value;
        private readonly bool isNull;

        private JSONNode(JsonElement value, bool isNull) { this.value = value; this.isNull = isNull; }

        internal static JSONNode From(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined ? Null : new JSONNode(e, false);
        }

        /// <summary>Element i of an array, or the value of member i of an object.</summary>
        public JSONNode this[int index]
        {
            get
            {
                if (isNull || index < 0) return Null;
                if (value.ValueKind == JsonValueKind.Array)
                    return index < value.GetArrayLength() ? From(value[index]) : Null;
                if (value.ValueKind == JsonValueKind.Object)
                {
                    int i = 0;
                    foreach (JsonProperty p in value.EnumerateObject()) if (i++ == index) return From(p.Value);
                }
                return Null;
            }
        }

        /// <summary>The member so named of an object.</summary>
        public JSONNode this[string key]
        {
            get
            {
                JsonElement e;
                if (isNull || key == null || value.ValueKind != JsonValueKind.Object || !value.TryGetProperty(key, out e)) return Null;
                return From(e);
            }
        }

        /// <summary>Elements of an array or members of an object; 0 for anything else.</summary>
        public int Count
        {
            get
            {
                if (isNull) return 0;
                if (value.ValueKind == JsonValueKind.Array) return value.GetArrayLength();
                if (value.ValueKind != JsonValueKind.Object) return 0;
                int n = 0;
                foreach (JsonProperty p in value.EnumerateObject()) n++;
                return n;
            }
        }

        /// <summary>A number (truncated) or a numeric string; 0 otherwise.</summary>
        public long AsLong
        {
            get
            {
                if (isNull) return 0;
                if (value.ValueKind == JsonValueKind.Number)
                {
                    long l;
                    return value.TryGetInt64(out l) ? l : Truncate(value.GetDouble());
                }
                if (value.ValueKind == JsonValueKind.String) return ParseLong(value.GetString());
                return 0;
            }
        }

        /// <summary>A number (truncated) or a numeric string; 0 otherwise.</summary>
        public int AsInt
        {
            get
            {
                int i;
                if (!isNull && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out i)) return i;
                return unchecked((int)AsLong);
            }
        }

        private static long Truncate(double d)
        {
            if (double.IsNaN(d)) return 0;
            if (d >= long.MaxValue) return long.MaxValue;
            if (d <= long.MinValue) return long.MinValue;
            return (long)d;
        }

        private static long ParseLong(string s)
        {
            long l; double d;
            if (s == null) return 0;
            s = s.Trim();
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return Truncate(d);
            return 0;
        }

        /// <summary>
        /// A string's value; a number's raw text; "true"/"false"; an object's or array's JSON text;
        /// null for the null node.
        /// </summary>
        private string Value
        {
            get
            {
                if (isNull) return null;
                switch (value.ValueKind)
                {
                    case JsonValueKind.String: return value.GetString();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return value.GetRawText();
                }
            }
        }

        public static implicit operator string(JSONNode node) { return ReferenceEquals(node, null) ? null : node.Value; }

        /// <summary>JSON text of this value ("null" for the null node).</summary>
        public override string ToString() { return isNull ? "null" : value.GetRawText(); }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, null)) return b == null || (b is JSONNode && ((JSONNode)b).isNull);
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        /// <summary>
        /// Equal to null (or another null node) when null; to a string with the same value; to a node
        /// with the same JSON text.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return isNull;
            if (ReferenceEquals(obj, this)) return true;
            JSONNode other = obj as JSONNode;
            if (!ReferenceEquals(other, null)) return isNull ? other.isNull : !other.isNull && value.GetRawText() == other.value.GetRawText();
            string s = obj as string;
            return s != null && !isNull && Value == s;
        }

        public override int GetHashCode() { return isNull ? 0 : value.GetRawText().GetHashCode(); }
    }
}
