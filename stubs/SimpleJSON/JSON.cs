// Stand-in for the SimpleJSON library, which no registry serves: a small JSON tree with what the
// Market's StorageSJSON calls. Parsing and writing are handed on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        // A missing key reads as null.
        public virtual JSONNode this[string key]
        {
            get { return null; }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual void Add(string key, JSONNode item)
        {
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? null : new JSONData(s);
        }

        public static implicit operator string(JSONNode node)
        {
            return (object)node == null ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !ReferenceEquals(a, b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal virtual void Write(Utf8JsonWriter writer)
        {
        }

        public override string ToString()
        {
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    public class JSONData : JSONNode
    {
        private readonly string _value;

        public JSONData(string value)
        {
            _value = value;
        }

        public override string Value
        {
            get { return _value; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStringValue(_value);
        }
    }

    public class JSONClass : JSONNode
    {
        private readonly List<string> _keys = new List<string>();
        private readonly Dictionary<string, JSONNode> _items = new Dictionary<string, JSONNode>();

        // Setting adds the key, or replaces its node.
        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                // Unlike SimpleJSON, whose JSONClass returns a placeholder for a missing key, this
                // returns a real null. That placeholder compares equal to null and creates the key
                // when written to, so a chained write such as node["a"]["b"] = x works there but
                // throws here.
                return _items.TryGetValue(key, out node) ? node : null;
            }
            set { Add(key, value); }
        }

        public override void Add(string key, JSONNode item)
        {
            if (!_items.ContainsKey(key))
            {
                _keys.Add(key);
            }
            _items[key] = item;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (string key in _keys)
            {
                writer.WritePropertyName(key);
                _items[key].Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    public static class JSON
    {
        // Blank text parses to nothing.
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON.Trim().Length == 0)
            {
                return null;
            }
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return Read(document.RootElement);
            }
        }

        // Objects and strings; any other value is kept as its text.
        private static JSONNode Read(JsonElement element)
        {
            // Arrays become a single JSONData holding their raw text, where SimpleJSON builds a
            // JSONArray of elements.
            if (element.ValueKind != JsonValueKind.Object)
            {
                return new JSONData(element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText());
            }
            JSONClass node = new JSONClass();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                node.Add(property.Name, Read(property.Value));
            }
            return node;
        }
    }
}
