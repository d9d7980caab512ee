using System;
using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// JSON text and fsData to objects and back, through FullSerializer (models name their converters with [fsObject]).
/// </summary>
public static class JSON
{
    [ThreadStatic]
    private static fsSerializer _serializer;

    private static fsSerializer Serializer
    {
        get
        {
            if (_serializer == null)
            {
                _serializer = new fsSerializer();
            }
            return _serializer;
        }
    }

    // The parsed value; null when the text is empty or not JSON.
    public static fsData Decode(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        fsData data;
        fsResult result = fsJsonParser.Parse(json, out data);
        if (result.Failed)
        {
            Log.Error("JSON.Decode:", result.FormattedMessages, json);
            return null;
        }
        return data;
    }

    // default(T) when the text is empty or not JSON.
    public static T Decode<T>(string json)
    {
        fsData data = Decode(json);
        if (data == null)
        {
            return default(T);
        }
        return Decode<T>(data);
    }

    // What could be read is kept when a member fails; the failure is logged.
    public static T Decode<T>(fsData data)
    {
        object instance = null;
        fsResult result = Serializer.TryDeserialize(data, typeof(T), ref instance);
        if (result.Failed)
        {
            Log.Error("JSON.Decode<" + typeof(T).Name + ">:", result.FormattedMessages);
        }
        return instance == null ? default(T) : (T)instance;
    }

    public static string Encode(object obj)
    {
        fsData data;
        fsResult result = Serializer.TrySerialize(obj == null ? typeof(object) : obj.GetType(), obj, out data);
        if (result.Failed)
        {
            Log.Error("JSON.Encode:", result.FormattedMessages);
        }
        return fsJsonPrinter.CompressedJson(data);
    }

    // A JSON object's entries as a dictionary: each key through keyMap, each value through valueMap.
    public static Dictionary<K, V> Map<K, V>(Dictionary<string, fsData> data, Func<string, K> keyMap, Func<fsData, V> valueMap)
    {
        return Map(data, keyMap, (K key, fsData value) => valueMap(value));
    }

    // As above, the value map given the mapped key too.
    public static Dictionary<K, V> Map<K, V>(Dictionary<string, fsData> data, Func<string, K> keyMap, Func<K, fsData, V> valueMap)
    {
        var map = new Dictionary<K, V>();
        if (data == null)
        {
            return map;
        }
        foreach (KeyValuePair<string, fsData> entry in data)
        {
            K key = keyMap(entry.Key);
            map[key] = valueMap(key, entry.Value);
        }
        return map;
    }

    // The string under key in a JSON object; null when data is no object or the value is absent or no string.
    public static string StringForKeyFromData(fsData data, string key)
    {
        fsData value;
        if (data == null || key == null || !data.IsDictionary || !data.AsDictionary.TryGetValue(key, out value) || !value.IsString)
        {
            return null;
        }
        return value.AsString;
    }
}
