// Stand-in for FullSerializer: fsJsonParser, JSON text to fsData (read with Newtonsoft.Json's reader).
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace FullSerializer
{
    /// <summary>
    /// Turns JSON text into an fsData tree by walking Newtonsoft.Json's tokens: comments are
    /// skipped, exactly one top-level value must be present, dates stay strings, integers too large
    /// for a long become doubles, and any reader error becomes a failed fsResult with data left
    /// null.
    /// </summary>
    public static class fsJsonParser
    {
        public static fsResult Parse(string input, out fsData data)
        {
            data = null;
            if (string.IsNullOrEmpty(input))
            {
                return fsResult.Fail("No input to parse");
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(input)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    if (!ReadSkippingComments(reader))
                    {
                        return fsResult.Fail("No JSON value in input");
                    }
                    data = ReadValue(reader);
                    if (ReadSkippingComments(reader))
                    {
                        data = null;
                        return fsResult.Fail("Unexpected " + reader.TokenType + " after the JSON value at line " + reader.LineNumber + ", position " + reader.LinePosition);
                    }
                }
            }
            catch (JsonException e)
            {
                data = null;
                return fsResult.Fail("Bad JSON: " + e.Message);
            }
            return fsResult.Success;
        }

        // Throws when the text is not JSON.
        public static fsData Parse(string input)
        {
            fsData data;
            Parse(input, out data).AssertSuccess();
            return data;
        }

        private static bool ReadSkippingComments(JsonTextReader reader)
        {
            while (reader.Read())
            {
                if (reader.TokenType != JsonToken.Comment)
                {
                    return true;
                }
            }
            return false;
        }

        // Reads the value starting at the reader's current token.
        private static fsData ReadValue(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var dict = new Dictionary<string, fsData>(StringComparer.Ordinal);
                    while (ReadSkippingComments(reader) && reader.TokenType != JsonToken.EndObject)
                    {
                        string key = (string)reader.Value;
                        if (!ReadSkippingComments(reader))
                        {
                            throw new JsonReaderException("Unterminated object");
                        }
                        dict[key] = ReadValue(reader);
                    }
                    if (reader.TokenType != JsonToken.EndObject)
                    {
                        throw new JsonReaderException("Unterminated object");
                    }
                    return new fsData(dict);
                case JsonToken.StartArray:
                    var list = new List<fsData>();
                    while (ReadSkippingComments(reader) && reader.TokenType != JsonToken.EndArray)
                    {
                        list.Add(ReadValue(reader));
                    }
                    if (reader.TokenType != JsonToken.EndArray)
                    {
                        throw new JsonReaderException("Unterminated array");
                    }
                    return new fsData(list);
                case JsonToken.Integer:
                    if (reader.Value is BigInteger)
                    {
                        return new fsData((double)(BigInteger)reader.Value);
                    }
                    return new fsData(Convert.ToInt64(reader.Value));
                case JsonToken.Float:
                    return new fsData(Convert.ToDouble(reader.Value));
                case JsonToken.String:
                    return new fsData((string)reader.Value);
                case JsonToken.Boolean:
                    return new fsData((bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return new fsData();
                default:
                    throw new JsonReaderException("Unexpected token " + reader.TokenType + " at line " + reader.LineNumber + ", position " + reader.LinePosition);
            }
        }
    }
}
