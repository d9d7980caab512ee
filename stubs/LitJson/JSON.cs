// Stand-in for LitJson (the SimpleJSON-style node API the SDK callback reads): parses JSON text into nodes read by key.
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(aJSON ?? string.Empty)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return JSONNode.Wrap(JToken.ReadFrom(reader));
            }
        }
    }

    // A JSON value; a key that is absent (or a value that is not an object) reads as an empty node.
    public class JSONNode
    {
        private readonly JToken _token;

        internal JSONNode(JToken token)
        {
            _token = token;
        }

        internal static JSONNode Wrap(JToken token)
        {
            if (token is JObject)
            {
                return new JSONClass(token);
            }
            return new JSONNode(token);
        }

        public JSONNode this[string aKey]
        {
            get
            {
                var obj = _token as JObject;
                JToken value;
                if (obj != null && aKey != null && obj.TryGetValue(aKey, out value))
                {
                    return Wrap(value);
                }
                return new JSONNode(null);
            }
        }

        // The text of a string, number or bool; empty for null, objects and arrays.
        public string Value
        {
            get
            {
                var value = _token as JValue;
                if (value == null || value.Value == null)
                {
                    return string.Empty;
                }
                if (value.Type == JTokenType.Boolean)
                {
                    return (bool)value.Value ? "true" : "false";
                }
                return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            }
        }

        public int AsInt
        {
            get
            {
                double number;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return (int)number;
                }
                return 0;
            }
        }

        public JSONClass AsObject
        {
            get { return this as JSONClass; }
        }
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JToken token) : base(token)
        {
        }
    }
}
