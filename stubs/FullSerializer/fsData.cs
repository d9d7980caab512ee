// Stand-in for FullSerializer: fsData, one JSON value (null, bool, double, Int64, string, list or dictionary).
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public enum fsDataType
    {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }

    public sealed class fsData
    {
        // null, bool, double, long, string, Dictionary<string, fsData> or List<fsData>.
        private readonly object _value;

        public fsData()
        {
            _value = null;
        }

        public fsData(bool boolean)
        {
            _value = boolean;
        }

        public fsData(double f)
        {
            _value = f;
        }

        public fsData(long i)
        {
            _value = i;
        }

        public fsData(string str)
        {
            _value = str;
        }

        public fsData(Dictionary<string, fsData> dict)
        {
            _value = dict;
        }

        public fsData(List<fsData> list)
        {
            _value = list;
        }

        public static fsData CreateDictionary()
        {
            return new fsData(new Dictionary<string, fsData>(StringComparer.Ordinal));
        }

        public static fsData CreateList()
        {
            return new fsData(new List<fsData>());
        }

        public fsDataType Type
        {
            get
            {
                if (_value == null)
                {
                    return fsDataType.Null;
                }
                if (_value is double)
                {
                    return fsDataType.Double;
                }
                if (_value is long)
                {
                    return fsDataType.Int64;
                }
                if (_value is bool)
                {
                    return fsDataType.Boolean;
                }
                if (_value is string)
                {
                    return fsDataType.String;
                }
                if (_value is Dictionary<string, fsData>)
                {
                    return fsDataType.Object;
                }
                return fsDataType.Array;
            }
        }

        public bool IsNull
        {
            get { return _value == null; }
        }

        public bool IsDouble
        {
            get { return _value is double; }
        }

        public bool IsInt64
        {
            get { return _value is long; }
        }

        public bool IsBool
        {
            get { return _value is bool; }
        }

        public bool IsString
        {
            get { return _value is string; }
        }

        public bool IsDictionary
        {
            get { return _value is Dictionary<string, fsData>; }
        }

        public bool IsList
        {
            get { return _value is List<fsData>; }
        }

        // A whole number stored as a double reads as Int64 too (and an Int64 as a double).
        public double AsDouble
        {
            get
            {
                if (_value is double)
                {
                    return (double)_value;
                }
                if (_value is long)
                {
                    return (long)_value;
                }
                throw WrongType("double");
            }
        }

        public long AsInt64
        {
            get
            {
                if (_value is long)
                {
                    return (long)_value;
                }
                if (_value is double)
                {
                    // Any double is cut toward zero here, so 2.9 reads as 2. In FullSerializer,
                    // AsInt64 and AsDouble each read only their own stored type and throw
                    // InvalidCastException for any other.
                    return (long)(double)_value;
                }
                throw WrongType("Int64");
            }
        }

        public bool AsBool
        {
            get
            {
                if (_value is bool)
                {
                    return (bool)_value;
                }
                throw WrongType("bool");
            }
        }

        public string AsString
        {
            get
            {
                var text = _value as string;
                if (text != null)
                {
                    return text;
                }
                throw WrongType("string");
            }
        }

        public Dictionary<string, fsData> AsDictionary
        {
            get
            {
                var dict = _value as Dictionary<string, fsData>;
                if (dict != null)
                {
                    return dict;
                }
                throw WrongType("dictionary");
            }
        }

        public List<fsData> AsList
        {
            get
            {
                var list = _value as List<fsData>;
                if (list != null)
                {
                    return list;
                }
                throw WrongType("list");
            }
        }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }

        private InvalidCastException WrongType(string wanted)
        {
            return new InvalidCastException("fsData holds " + Type + ", not " + wanted + ": " + fsJsonPrinter.CompressedJson(this));
        }
    }
}
