// Stand-in for the SimpleJSON vendor library (not served by any registry): the node tree its callers use,
// parsed and written through System.Text.Json. A missing key reads as an empty value (JSONEmpty: AsBool false,
// AsInt 0, Count 0, "") that compares equal to null, as its callers test it; a JSON null reads as C# null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        /// <summary>
        /// Both indexers are read-only here, so entries go in only through Add. SimpleJSON's own
        /// indexers also take assignment, which adds or replaces an entry.
        /// </summary>
        public virtual JSONNode this[string _key] { get { return null; } }
        public virtual JSONNode this[int _index] { get { return null; } }

        public int AsInt { get { return (int)AsDouble; } }
        double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }
        public bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) ? b : AsDouble != 0;
            }
        }
        public JSONArray AsArray { get { return this as JSONArray; } }
        public JSONObject AsObject { get { return this as JSONObject; } }

        internal abstract JsonNode ToJsonNode();

        public override string ToString()
        {
            return ToJsonNode().ToJsonString(writeOptions);
        }

        /// <summary>Null for empty text; throws on malformed JSON as the callers expect (they catch).</summary>
        public static JSONNode Parse(string _json)
        {
            if (string.IsNullOrWhiteSpace(_json))
                return null;
            return FromJsonNode(JsonNode.Parse(_json));
        }

        static JSONNode FromJsonNode(JsonNode _node)
        {
            if (_node == null)
                return null;
            if (_node is JsonObject obj)
            {
                JSONObject result = new JSONObject();
                foreach (KeyValuePair<string, JsonNode> kvp in obj)
                    result.Add(kvp.Key, FromJsonNode(kvp.Value));
                return result;
            }
            if (_node is JsonArray arr)
            {
                JSONArray result = new JSONArray();
                foreach (JsonNode item in arr)
                    result.Add(FromJsonNode(item));
                return result;
            }
            JsonValue value = _node.AsValue();
            switch (value.GetValueKind())
            {
                case JsonValueKind.String: return new JSONString(value.GetValue<string>());
                case JsonValueKind.Number: return new JSONNumber(value.GetValue<double>());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return null;
            }
        }

        public static bool operator ==(JSONNode _a, object _b) { return ReferenceEquals(_a, _b) || IsMissing(_a) && IsMissing(_b); }
        public static bool operator !=(JSONNode _a, object _b) { return !(_a == _b); }
        static bool IsMissing(object _node) { return _node == null || _node is JSONEmpty; }
        public override bool Equals(object _obj) { return ReferenceEquals(this, _obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static implicit operator JSONNode(string _s) { return new JSONString(_s); }
        public static implicit operator JSONNode(int _n) { return new JSONNumber(_n); }
        public static implicit operator JSONNode(bool _b) { return new JSONBool(_b); }
        public static implicit operator string(JSONNode _node) { return ReferenceEquals(_node, null) ? null : _node.Value; }
        public static implicit operator int(JSONNode _node) { return _node.AsInt; }
    }

    public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override int Count { get { return dict.Count; } }

        public override JSONNode this[string _key]
        {
            get
            {
                JSONNode node;
                return dict.TryGetValue(_key, out node) ? node : new JSONEmpty();
            }
        }

        /// <summary>The value at that position, in insertion order.</summary>
        public override JSONNode this[int _index]
        {
            get { return _index >= 0 && _index < dict.Count ? new List<JSONNode>(dict.Values)[_index] : null; }
        }

        /// <summary>Adds, or replaces the value of an existing key.</summary>
        public void Add(string _key, JSONNode _item) { dict[_key] = _item; }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return dict.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override JsonNode ToJsonNode()
        {
            JsonObject obj = new JsonObject();
            foreach (KeyValuePair<string, JSONNode> kvp in dict)
                obj[kvp.Key] = kvp.Value == null ? null : kvp.Value.ToJsonNode();
            return obj;
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override int Count { get { return list.Count; } }

        public override JSONNode this[int _index]
        {
            get { return _index >= 0 && _index < list.Count ? list[_index] : null; }
        }

        public void Add(JSONNode _item) { list.Add(_item); }

        internal override JsonNode ToJsonNode()
        {
            JsonArray arr = new JsonArray();
            foreach (JSONNode item in list)
                arr.Add(item == null ? null : item.ToJsonNode());
            return arr;
        }
    }

    /// <summary>What a missing key reads as: an empty value, equal to null.</summary>
    public class JSONEmpty : JSONNode
    {
        internal override JsonNode ToJsonNode() { return null; }
    }

    public class JSONString : JSONNode
    {
        readonly string data;
        public JSONString(string _data) { data = _data ?? ""; }
        public override string Value { get { return data; } }
        internal override JsonNode ToJsonNode() { return JsonValue.Create(data); }
    }

    public class JSONNumber : JSONNode
    {
        readonly double data;
        public JSONNumber(double _data) { data = _data; }
        public override string Value { get { return data.ToString("R", CultureInfo.InvariantCulture); } }
        internal override JsonNode ToJsonNode() { return JsonValue.Create(data); }
    }

    public class JSONBool : JSONNode
    {
        readonly bool data;
        public JSONBool(bool _data) { data = _data; }
        public override string Value { get { return data ? "true" : "false"; } }
        internal override JsonNode ToJsonNode() { return JsonValue.Create(data); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string _json) { return JSONNode.Parse(_json); }
    }
}
