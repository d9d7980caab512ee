using System.Collections.Generic;

/// <summary>
/// JSON text of a collection, as an extension method over JSON.Encode.
/// </summary>
public static class JsonExtensions
{
    public static string Encode<T>(this IEnumerable<T> collection)
    {
        return JSON.Encode(collection);
    }
}
