/*
 * Extensions that read members of FullSerializer fsData objects. GetInt64 reads its value through
 * Get and turns it into a long, returning 0 when the member is missing or cannot be read as a
 * number.
 */
using FullSerializer;

/// <summary>
/// 读取 fsData 对象的字段; 没有该字段 (或不是对象) 时给出空值
/// </summary>
public static class fsDataExtension
{
    public static fsData Get(this fsData data, string key)
    {
        fsData value;
        if (data == null || key == null || !data.IsDictionary || !data.AsDictionary.TryGetValue(key, out value))
        {
            return null;
        }
        return value;
    }

    public static long GetInt64(this fsData data, string key)
    {
        fsData value = Get(data, key);
        if (value == null)
        {
            return 0;
        }
        if (value.IsInt64)
        {
            return value.AsInt64;
        }
        if (value.IsDouble)
        {
            // A double is truncated toward zero, so 3.9 becomes 3 and -3.9 becomes -3.
            return (long)value.AsDouble;
        }
        long result;
        // A string such as "42" gives 42; an unparsable string or any other kind of value gives 0.
        return value.IsString && long.TryParse(value.AsString, out result) ? result : 0;
    }
}
