// Stand-in for Mono.Csv: reads CSV text (quoted fields, doubled quotes, commas and line breaks inside quotes) into rows of fields.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mono.Csv
{
    public delegate void CsvItemHandler<T>(T item);

    public static class CsvFileReader
    {
        public static List<List<string>> ReadAll(string csvContent)
        {
            using (var reader = new StringReader(csvContent ?? string.Empty))
            {
                return ReadRows(reader);
            }
        }

        public static List<List<string>> ReadAll(StreamReader stream)
        {
            return ReadRows(stream);
        }

        private static List<List<string>> ReadRows(TextReader reader)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            while (ReadRow(reader, row))
            {
                // An empty line holds no record.
                if (row.Count == 1 && row[0].Length == 0)
                {
                    continue;
                }
                rows.Add(row);
                row = new List<string>();
            }
            return rows;
        }

        // Fills row with the next record's fields; false at the end of the text.
        private static bool ReadRow(TextReader reader, List<string> row)
        {
            row.Clear();
            int c = reader.Read();
            if (c == -1)
            {
                return false;
            }
            if (c == 0xFEFF)
            {
                c = reader.Read();
                if (c == -1)
                {
                    return false;
                }
            }
            var field = new StringBuilder();
            bool quoted = false;
            bool fieldStarted = false;
            while (true)
            {
                if (quoted)
                {
                    if (c == -1)
                    {
                        row.Add(field.ToString());
                        return true;
                    }
                    if (c == '"')
                    {
                        if (reader.Peek() == '"')
                        {
                            reader.Read();
                            field.Append('"');
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append((char)c);
                    }
                }
                else if (c == -1 || c == '\n' || c == '\r')
                {
                    if (c == '\r' && reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    row.Add(field.ToString());
                    return true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    fieldStarted = false;
                }
                else if (c == '"' && !fieldStarted)
                {
                    quoted = true;
                    fieldStarted = true;
                }
                else
                {
                    field.Append((char)c);
                    fieldStarted = true;
                }
                c = reader.Read();
            }
        }
    }
}
