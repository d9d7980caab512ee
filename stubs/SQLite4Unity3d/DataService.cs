// Stand-in for SQLite4Unity3d: opens the game's SQLite file through sqlite-net-pcl and fills IModel rows column by column.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using SQLite;

namespace SQLite4Unity3d
{
    // A row object the query fills: each result column is handed to SetValueForKey.
    public interface IModel
    {
        void SetValueForKey(string key, object val);
    }

    // Names the database column a model property is read from.
    public class ColumnAttribute : SQLite.ColumnAttribute
    {
        public ColumnAttribute(string name) : base(name)
        {
        }
    }

    public class DataService
    {
        private SQLiteConnection _connection;

        // dbPath is the database file the caller copied out (DataHelper), a name alone being under Application.persistentDataPath;
        // it must exist and is opened read-write.
        public DataService(string dbPath)
        {
            string path = Path.IsPathRooted(dbPath) ? dbPath : Path.Combine(UnityEngine.Application.persistentDataPath, dbPath);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("SQLite database not found", path);
            }
            _connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex, false);
        }

        public void Close()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection = null;
            }
        }

        public IEnumerable<T> Query<T>(string query, params object[] args) where T : IModel
        {
            return RunQuery<T>(query, args, int.MaxValue);
        }

        public T QueryOne<T>(string query, params object[] args) where T : IModel
        {
            List<T> rows = RunQuery<T>(query, args, 1);
            return rows.Count > 0 ? rows[0] : default(T);
        }

        private List<T> RunQuery<T>(string query, object[] args, int limit) where T : IModel
        {
            if (_connection == null)
            {
                throw new InvalidOperationException("DataService is closed.");
            }
            var rows = new List<T>();
            var statement = SQLite3.Prepare2(_connection.Handle, query);
            try
            {
                BindArguments(statement, args);
                int columnCount = SQLite3.ColumnCount(statement);
                string[] keys = null;
                Type[] keyTypes = null;
                while (rows.Count < limit)
                {
                    SQLite3.Result step = SQLite3.Step(statement);
                    if (step == SQLite3.Result.Done)
                    {
                        break;
                    }
                    if (step != SQLite3.Result.Row)
                    {
                        throw SQLiteException.New(step, SQLite3.GetErrmsg(_connection.Handle));
                    }
                    if (keys == null)
                    {
                        keys = new string[columnCount];
                        keyTypes = new Type[columnCount];
                        for (int i = 0; i < columnCount; i++)
                        {
                            MapColumn(typeof(T), SQLite3.ColumnName16(statement, i), out keys[i], out keyTypes[i]);
                        }
                    }
                    T item = Activator.CreateInstance<T>();
                    for (int i = 0; i < columnCount; i++)
                    {
                        object raw = ReadColumn(statement, i);
                        item.SetValueForKey(keys[i], ConvertValue(raw, keyTypes[i]));
                    }
                    rows.Add(item);
                }
            }
            finally
            {
                SQLite3.Finalize(statement);
            }
            return rows;
        }

        private static void BindArguments(SQLitePCL.sqlite3_stmt statement, object[] args)
        {
            if (args == null)
            {
                return;
            }
            for (int i = 0; i < args.Length; i++)
            {
                int index = i + 1;
                object arg = args[i];
                if (arg == null)
                {
                    SQLite3.BindNull(statement, index);
                }
                else if (arg is string s)
                {
                    SQLite3.BindText(statement, index, s, -1, new IntPtr(-1));
                }
                else if (arg is bool b)
                {
                    SQLite3.BindInt(statement, index, b ? 1 : 0);
                }
                else if (arg is float || arg is double || arg is decimal)
                {
                    SQLite3.BindDouble(statement, index, Convert.ToDouble(arg, CultureInfo.InvariantCulture));
                }
                else if (arg is Enum)
                {
                    SQLite3.BindInt64(statement, index, Convert.ToInt64(arg, CultureInfo.InvariantCulture));
                }
                else if (arg is byte[] bytes)
                {
                    SQLite3.BindBlob(statement, index, bytes, bytes.Length, new IntPtr(-1));
                }
                else if (arg is IConvertible && IsInteger(arg.GetType()))
                {
                    SQLite3.BindInt64(statement, index, Convert.ToInt64(arg, CultureInfo.InvariantCulture));
                }
                else
                {
                    SQLite3.BindText(statement, index, Convert.ToString(arg, CultureInfo.InvariantCulture), -1, new IntPtr(-1));
                }
            }
        }

        private static object ReadColumn(SQLitePCL.sqlite3_stmt statement, int index)
        {
            switch (SQLite3.ColumnType(statement, index))
            {
                case SQLite3.ColType.Integer:
                    return SQLite3.ColumnInt64(statement, index);
                case SQLite3.ColType.Float:
                    return SQLite3.ColumnDouble(statement, index);
                case SQLite3.ColType.Text:
                    return SQLite3.ColumnString(statement, index);
                case SQLite3.ColType.Blob:
                    return SQLite3.ColumnByteArray(statement, index);
                default:
                    return null;
            }
        }

        // The key is the property the column names ([Column] on a property, else a property of that name, else the column name itself).
        private static void MapColumn(Type modelType, string column, out string key, out Type valueType)
        {
            foreach (PropertyInfo property in modelType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = property.GetCustomAttribute<SQLite.ColumnAttribute>(true);
                if (attribute != null && string.Equals(attribute.Name, column, StringComparison.OrdinalIgnoreCase))
                {
                    key = property.Name;
                    valueType = property.CanWrite ? property.PropertyType : null;
                    return;
                }
            }
            PropertyInfo named = modelType.GetProperty(column, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (named != null && named.GetIndexParameters().Length == 0)
            {
                key = named.Name;
                valueType = named.CanWrite ? named.PropertyType : null;
                return;
            }
            key = column;
            valueType = null;
        }

        // Column values come as long, double, string, byte[] or null; a property gets them in its own type.
        private static object ConvertValue(object raw, Type target)
        {
            if (target == null || raw == null)
            {
                if (raw == null && target != null && target.IsValueType && Nullable.GetUnderlyingType(target) == null)
                {
                    return Activator.CreateInstance(target);
                }
                return raw;
            }
            Type type = Nullable.GetUnderlyingType(target) ?? target;
            if (type.IsInstanceOfType(raw))
            {
                return raw;
            }
            try
            {
                if (type == typeof(string))
                {
                    return Convert.ToString(raw, CultureInfo.InvariantCulture);
                }
                if (type == typeof(bool))
                {
                    if (raw is string text)
                    {
                        long number;
                        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                        {
                            return number != 0;
                        }
                        return bool.Parse(text);
                    }
                    return Convert.ToDouble(raw, CultureInfo.InvariantCulture) != 0;
                }
                if (type.IsEnum)
                {
                    if (raw is string name)
                    {
                        return Enum.Parse(type, name, true);
                    }
                    return Enum.ToObject(type, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
                }
                if (raw is string numberText && string.IsNullOrEmpty(numberText) && type.IsPrimitive)
                {
                    return Activator.CreateInstance(type);
                }
                if (typeof(IConvertible).IsAssignableFrom(type))
                {
                    return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }
            return raw;
        }

        private static bool IsInteger(Type type)
        {
            return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
                || type == typeof(uint) || type == typeof(ulong) || type == typeof(ushort) || type == typeof(sbyte);
        }
    }
}
