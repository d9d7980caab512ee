// Stand-in for FullSerializer: fsJsonPrinter, fsData to JSON text, compact or indented (written with Newtonsoft.Json's writer).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace FullSerializer
{
    /// <summary>
    /// Writes an fsData tree recursively with Newtonsoft.Json's writer: a null node becomes JSON
    /// null, the pretty form indents four spaces, and the text uses the invariant culture.
    /// </summary>
    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            return Print(data, Formatting.None);
        }

        public static string PrettyJson(fsData data)
        {
            return Print(data, Formatting.Indented);
        }

        private static string Print(fsData data, Formatting formatting)
        {
            var text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text))
            {
                writer.Formatting = formatting;
                writer.Indentation = 4;
                Write(writer, data);
            }
            return text.ToString();
        }

        private static void Write(JsonTextWriter writer, fsData data)
        {
            if (data == null)
            {
                writer.WriteNull();
                return;
            }
            switch (data.Type)
            {
                case fsDataType.Null:
                    writer.WriteNull();
                    break;
                case fsDataType.Boolean:
                    writer.WriteValue(data.AsBool);
                    break;
                case fsDataType.Int64:
                    writer.WriteValue(data.AsInt64);
                    break;
                case fsDataType.Double:
                    writer.WriteValue(data.AsDouble);
                    break;
                case fsDataType.String:
                    writer.WriteValue(data.AsString);
                    break;
                case fsDataType.Object:
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, fsData> entry in data.AsDictionary)
                    {
                        writer.WritePropertyName(entry.Key);
                        Write(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case fsDataType.Array:
                    writer.WriteStartArray();
                    foreach (fsData item in data.AsList)
                    {
                        Write(writer, item);
                    }
                    writer.WriteEndArray();
                    break;
            }
        }
    }
}
