/*
 * Describes a CSV column by an optional name and a string-to-object transform, with stock
 * transforms that fall back to 0, 0f or false instead of throwing on bad text.
 */
using System;

class CsvColumn
{
    public string name;
    public Func<string, object> Transform;
    
    public CsvColumn(Func<string, object> transform=null)
    {
        Transform = transform;
    }

    public CsvColumn(string name, Func<string, object> transform=null)
    {
        this.name = name;
        Transform = transform;
    }

    public static object ToInt32(string val)
    {
        int ret;
        return int.TryParse(val, out ret) ? ret : 0;
    }

    public static object ToSingle(string val)
    {
        float ret;
        return float.TryParse(val, out ret) ? ret : 0.0f;
    }

    /// <summary>
    /// Any non-zero value from Utils.CheckInt counts as true.
    /// </summary>
    public static object ToBoolean(string val)
    {
        return Utils.CheckInt(val) == 0 ? false : true;
    }
}
