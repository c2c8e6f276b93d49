// Stand-in for outside code: the small JSON library the licence code names (namespace
// Guna.UI2.Licensing.LightJson). Only the members the project calls; the JSON work itself is
// handed to the framework's JavaScriptSerializer (System.Web.Extensions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web.Script.Serialization;

namespace Guna.UI2.Licensing.LightJson
{
    /// <summary>
    /// A parsed JSON value: an object, a string, a number, a boolean or null.
    /// </summary>
    internal struct JsonValue
    {
        private readonly object value;

        private JsonValue(object value)
        {
            this.value = value;
        }

        /// <summary>
        /// Throws on text that is not JSON.
        /// </summary>
        public static JsonValue Parse(string text)
        {
            return new JsonValue(new JavaScriptSerializer().DeserializeObject(text));
        }

        /// <summary>
        /// The member of an object; a missing member, or a value that is no object, gives null.
        /// </summary>
        public JsonValue this[string key]
        {
            get
            {
                var members = value as IDictionary<string, object>;
                return new JsonValue(members != null && members.TryGetValue(key, out var member) ? member : null);
            }
        }

        /// <summary>
        /// A string as it is, a number or boolean as text, null as null.
        /// </summary>
        public string AsString => value == null ? null : value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// A number, or a string holding one, as an int; anything else is 0.
        /// </summary>
        public int AsInteger
        {
            get
            {
                if (value is string text)
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) ? parsed : 0;
                return value is IConvertible && !(value is bool) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;
            }
        }
    }

    /// <summary>
    /// A JSON object built member by member, in order.
    /// </summary>
    internal class JsonObject
    {
        private readonly List<KeyValuePair<string, object>> members = new List<KeyValuePair<string, object>>();

        public JsonObject Add(string key, object value)
        {
            members.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }

        /// <summary>
        /// The object's JSON text; pretty puts each member on its own indented line.
        /// </summary>
        public string ToString(bool pretty)
        {
            var serializer = new JavaScriptSerializer();
            var text = new StringBuilder("{");
            for (int i = 0; i < members.Count; i++)
            {
                text.Append(i == 0 ? "" : ",").Append(pretty ? "\n  " : "");
                text.Append(serializer.Serialize(members[i].Key)).Append(pretty ? ": " : ":").Append(serializer.Serialize(members[i].Value));
            }
            return text.Append(pretty && members.Count > 0 ? "\n}" : "}").ToString();
        }

        public override string ToString()
        {
            return ToString(false);
        }
    }
}
