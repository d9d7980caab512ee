using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using FullSerializer;

/// <summary>
/// Text templates with "$&lt;1&gt;", "$&lt;2&gt;" … (the arguments in order) or "$&lt;name&gt;" (values by
/// name) placeholders, and numbers with thousands separators.
/// </summary>
public static class StringUtils
{
    private static readonly Regex Placeholder = new Regex(@"\$<([^<>]+)>");

    /// <summary>
    /// The template with each "$&lt;n&gt;" replaced by the n-th argument (from 1). Placeholders without an
    /// argument stay as they are.
    /// </summary>
    public static string fmt(this string template, params object[] args)
    {
        if (string.IsNullOrEmpty(template) || args == null || args.Length == 0)
        {
            return template;
        }
        return Placeholder.Replace(template, match =>
        {
            int index;
            if (int.TryParse(match.Groups[1].Value, NumberStyles.None, CultureInfo.InvariantCulture, out index)
                && index >= 1 && index <= args.Length)
            {
                return ValueToString(args[index - 1]);
            }
            return match.Value;
        });
    }

    /// <summary>
    /// The template with each "$&lt;name&gt;" replaced by the value of that name. Names not in the dictionary
    /// stay as they are.
    /// </summary>
    public static string fmt<T>(this string template, IDictionary<string, T> values)
    {
        if (string.IsNullOrEmpty(template) || values == null)
        {
            return template;
        }
        return Placeholder.Replace(template, match =>
        {
            T value;
            if (values.TryGetValue(match.Groups[1].Value, out value))
            {
                return ValueToString(value);
            }
            return match.Value;
        });
    }

    /// <summary>
    /// The number with a comma every three digits: "1,234,567".
    /// </summary>
    public static string FormatNumberThousands(long number)
    {
        return number.ToString("#,0", CultureInfo.InvariantCulture);
    }

    private static string ValueToString(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        fsData data = value as fsData;
        if (data != null)
        {
            if (data.IsString)
            {
                return data.AsString;
            }
            if (data.IsInt64)
            {
                return data.AsInt64.ToString(CultureInfo.InvariantCulture);
            }
            if (data.IsDouble)
            {
                return data.AsDouble.ToString(CultureInfo.InvariantCulture);
            }
            if (data.IsBool)
            {
                return data.AsBool ? "true" : "false";
            }
            if (data.IsNull)
            {
                return string.Empty;
            }
            return data.ToString();
        }
        IFormattable formattable = value as IFormattable;
        if (formattable != null)
        {
            return formattable.ToString(null, CultureInfo.InvariantCulture);
        }
        return value.ToString();
    }
}
