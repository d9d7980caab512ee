// Stand-in for FullSerializer: fsSerializer, objects to fsData and back by reflection (public fields and properties, [fsProperty]/[SerializeField] ones), with the converters models name.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FullSerializer
{
    public class fsSerializer
    {
        private const int MaxDepth = 128;

        private static readonly ConcurrentDictionary<Type, List<Member>> MemberCache = new ConcurrentDictionary<Type, List<Member>>();

        private readonly List<fsConverter> _addedConverters = new List<fsConverter>();
        private readonly Dictionary<Type, fsConverter> _namedConverters = new Dictionary<Type, fsConverter>();
        private int _depth;

        public void AddConverter(fsConverter converter)
        {
            converter.Serializer = this;
            _addedConverters.Add(converter);
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            return TrySerialize(typeof(T), null, instance, out data);
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            return TrySerialize(storageType, null, instance, out data);
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object storage = instance;
            fsResult result = TryDeserialize(data, typeof(T), null, ref storage);
            if (result.Succeeded)
            {
                instance = storage == null ? default(T) : (T)storage;
            }
            return result;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            return TryDeserialize(data, storageType, null, ref result);
        }

        // The instance is written as its own runtime type; overrideConverterType, when not null, is the converter to use.
        internal fsResult TrySerialize(Type storageType, Type overrideConverterType, object instance, out fsData data)
        {
            if (instance == null)
            {
                data = new fsData();
                return fsResult.Success;
            }
            if (instance is fsData)
            {
                data = (fsData)instance;
                return fsResult.Success;
            }
            // This depth cap takes the place of cycle handling. FullSerializer tracks references
            // and writes a repeated object as a $ref to its $id. Here a reference cycle recurses
            // 128 levels deep and then ends in this failure.
            if (_depth >= MaxDepth)
            {
                data = new fsData();
                return fsResult.Fail("Object graph deeper than " + MaxDepth + " levels at " + instance.GetType() + " (a reference cycle?)");
            }
            _depth++;
            try
            {
                // The runtime type is written without any $type entry. FullSerializer adds $type
                // whenever the runtime type differs from storageType. Reading back here gives
                // storageType, or the type of the object passed in, not the subclass that was
                // written.
                Type type = instance.GetType();
                fsConverter converter = overrideConverterType != null ? GetConverterOfType(overrideConverterType) : FindConverter(type);
                if (converter != null)
                {
                    return converter.TrySerialize(instance, out data, type);
                }
                return SerializeBuiltIn(type, instance, out data);
            }
            catch (Exception e)
            {
                data = new fsData();
                return fsResult.Fail("Serializing " + instance.GetType() + " threw " + e);
            }
            finally
            {
                _depth--;
            }
        }

        // Fills result (made when null) from data as storageType.
        internal fsResult TryDeserialize(fsData data, Type storageType, Type overrideConverterType, ref object result)
        {
            if (storageType == typeof(fsData))
            {
                result = data;
                return fsResult.Success;
            }
            if (data == null || data.IsNull)
            {
                result = storageType.IsValueType && Nullable.GetUnderlyingType(storageType) == null ? Activator.CreateInstance(storageType) : null;
                return fsResult.Success;
            }
            Type type = Nullable.GetUnderlyingType(storageType) ?? storageType;
            if (result != null)
            {
                if (type.IsInstanceOfType(result))
                {
                    type = result.GetType();
                }
                else
                {
                    result = null;
                }
            }
            if (_depth >= MaxDepth)
            {
                return fsResult.Fail("JSON deeper than " + MaxDepth + " levels while reading " + type);
            }
            _depth++;
            try
            {
                fsConverter converter = overrideConverterType != null ? GetConverterOfType(overrideConverterType) : FindConverter(type);
                if (converter != null)
                {
                    if (result == null)
                    {
                        result = converter.CreateInstance(data, type);
                    }
                    return converter.TryDeserialize(data, ref result, type);
                }
                return DeserializeBuiltIn(data, type, ref result);
            }
            catch (Exception e)
            {
                return fsResult.Fail("Reading " + type + " from " + data + " threw " + e);
            }
            finally
            {
                _depth--;
            }
        }

        // A new instance of type: its parameterless constructor (public or not), else an uninitialized object.
        internal static object CreateDefaultInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsAbstract || type.IsInterface || type.IsArray || type == typeof(string) || type.ContainsGenericParameters)
            {
                return null;
            }
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor != null)
            {
                return constructor.Invoke(null);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private fsConverter FindConverter(Type type)
        {
            fsConverter converter;
            if (!_namedConverters.TryGetValue(type, out converter))
            {
                // Only the Converter named by fsObject is used. FullSerializer also reads its
                // other settings, such as MemberSerialization and the version data used to migrate
                // older models. This stub ignores them.
                var attribute = type.GetCustomAttribute<fsObjectAttribute>(false);
                if (attribute != null && attribute.Converter != null)
                {
                    converter = MakeConverter(attribute.Converter);
                }
                _namedConverters[type] = converter;
            }
            if (converter != null)
            {
                return converter;
            }
            for (int i = _addedConverters.Count - 1; i >= 0; i--)
            {
                if (_addedConverters[i].CanProcess(type))
                {
                    return _addedConverters[i];
                }
            }
            return null;
        }

        private fsConverter GetConverterOfType(Type converterType)
        {
            fsConverter converter;
            if (!_namedConverters.TryGetValue(converterType, out converter))
            {
                converter = MakeConverter(converterType);
                _namedConverters[converterType] = converter;
            }
            return converter;
        }

        private fsConverter MakeConverter(Type converterType)
        {
            var converter = Activator.CreateInstance(converterType, true) as fsConverter;
            if (converter == null)
            {
                throw new InvalidOperationException(converterType + " is not an fsConverter");
            }
            converter.Serializer = this;
            return converter;
        }

        private fsResult SerializeBuiltIn(Type type, object instance, out fsData data)
        {
            string text = instance as string;
            if (text != null)
            {
                data = new fsData(text);
                return fsResult.Success;
            }
            if (type.IsEnum)
            {
                data = new fsData(instance.ToString());
                return fsResult.Success;
            }
            if (instance is bool)
            {
                data = new fsData((bool)instance);
                return fsResult.Success;
            }
            if (instance is char)
            {
                data = new fsData(instance.ToString());
                return fsResult.Success;
            }
            if (instance is float)
            {
                data = new fsData(double.Parse(((float)instance).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                return fsResult.Success;
            }
            if (instance is double || instance is decimal)
            {
                data = new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture));
                return fsResult.Success;
            }
            if (instance is ulong && (ulong)instance > long.MaxValue)
            {
                data = new fsData((double)(ulong)instance);
                return fsResult.Success;
            }
            if (IsInteger(type))
            {
                data = new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture));
                return fsResult.Success;
            }
            fsResult result = fsResult.Success;
            var dictionary = instance as IDictionary;
            if (dictionary != null)
            {
                Type[] arguments = GenericArguments(type, typeof(IDictionary<,>));
                Type valueType = arguments != null ? arguments[1] : typeof(object);
                data = fsData.CreateDictionary();
                Dictionary<string, fsData> entries = data.AsDictionary;
                foreach (DictionaryEntry entry in dictionary)
                {
                    fsData value;
                    result += TrySerialize(valueType, null, entry.Value, out value);
                    // Every key becomes a string through Convert.ToString, so the dictionary is
                    // always written as a JSON object. FullSerializer writes a list of Key/Value
                    // objects instead when a key does not serialize to a JSON string.
                    entries[KeyToString(entry.Key)] = value;
                }
                return result;
            }
            var enumerable = instance as IEnumerable;
            if (enumerable != null)
            {
                Type[] arguments = GenericArguments(type, typeof(IEnumerable<>));
                Type itemType = type.IsArray ? type.GetElementType() : arguments != null ? arguments[0] : typeof(object);
                data = fsData.CreateList();
                List<fsData> items = data.AsList;
                foreach (object item in enumerable)
                {
                    fsData value;
                    result += TrySerialize(itemType, null, item, out value);
                    items.Add(value);
                }
                return result;
            }
            if (instance is Delegate || instance is Type)
            {
                data = new fsData();
                return fsResult.Warn("Not written: " + type);
            }
            data = fsData.CreateDictionary();
            Dictionary<string, fsData> members = data.AsDictionary;
            // No serialization callbacks run, neither here nor when reading. FullSerializer calls
            // fsISerializationCallbacks and Unity's ISerializationCallbackReceiver before and
            // after it handles each object.
            foreach (Member member in GetMembers(type))
            {
                object value;
                try
                {
                    value = member.Get(instance);
                }
                catch (Exception e)
                {
                    result += fsResult.Warn("Reading " + type + "." + member.Name + " threw " + e.GetBaseException().Message);
                    continue;
                }
                fsData memberData;
                result += TrySerialize(member.Type, null, value, out memberData);
                members[member.JsonName] = memberData;
            }
            return result;
        }

        private fsResult DeserializeBuiltIn(fsData data, Type type, ref object result)
        {
            if (type == typeof(object))
            {
                result = ToPlainObject(data);
                return fsResult.Success;
            }
            if (type == typeof(string))
            {
                if (data.IsString)
                {
                    result = data.AsString;
                    return fsResult.Success;
                }
                // Numbers and bools are accepted as their compact JSON text, so 5 reads as "5" and
                // true as "true". FullSerializer's primitive converter fails unless the data is a
                // string.
                if (data.IsInt64 || data.IsDouble || data.IsBool)
                {
                    result = fsJsonPrinter.CompressedJson(data);
                    return fsResult.Success;
                }
                return fsResult.Fail("Expected a string for " + type + " but got " + data.Type);
            }
            if (type.IsEnum)
            {
                return ReadEnum(data, type, ref result);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return ReadPrimitive(data, type, ref result);
            }
            if (type.IsArray)
            {
                return ReadArray(data, type, ref result);
            }
            Type[] dictionaryArguments = GenericArguments(type, typeof(IDictionary<,>)) ?? GenericArguments(type, typeof(IReadOnlyDictionary<,>));
            if (dictionaryArguments != null)
            {
                return ReadDictionary(data, type, dictionaryArguments[0], dictionaryArguments[1], ref result);
            }
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                Type[] itemArguments = GenericArguments(type, typeof(IEnumerable<>));
                return ReadCollection(data, type, itemArguments != null ? itemArguments[0] : typeof(object), ref result);
            }
            if (!data.IsDictionary)
            {
                return fsResult.Fail("Expected an object for " + type + " but got " + data.Type + ": " + data);
            }
            if (result == null)
            {
                result = CreateDefaultInstance(type);
                if (result == null)
                {
                    return fsResult.Fail("Cannot make an instance of " + type);
                }
            }
            fsResult outcome = fsResult.Success;
            Dictionary<string, fsData> entries = data.AsDictionary;
            foreach (Member member in GetMembers(type))
            {
                fsData memberData;
                if (!entries.TryGetValue(member.JsonName, out memberData))
                {
                    continue;
                }
                // Each member is read starting from null, so a nested object or collection member
                // is replaced by a new one. FullSerializer first reads the member's current value
                // and, when that is not null, deserializes into it.
                object value = null;
                fsResult memberResult = TryDeserialize(memberData, member.Type, null, ref value);
                outcome += memberResult;
                if (memberResult.Failed)
                {
                    continue;
                }
                try
                {
                    member.Set(result, value);
                }
                catch (Exception e)
                {
                    outcome += fsResult.Warn("Setting " + type + "." + member.Name + " threw " + e.GetBaseException().Message);
                }
            }
            return outcome;
        }

        private static fsResult ReadEnum(fsData data, Type type, ref object result)
        {
            if (data.IsString)
            {
                object value;
                if (Enum.TryParse(type, data.AsString, true, out value))
                {
                    result = value;
                    return fsResult.Success;
                }
                return fsResult.Fail("\"" + data.AsString + "\" is no member of " + type);
            }
            if (data.IsInt64 || data.IsDouble)
            {
                result = Enum.ToObject(type, data.AsInt64);
                return fsResult.Success;
            }
            return fsResult.Fail("Expected a string or number for " + type + " but got " + data.Type);
        }

        private static fsResult ReadPrimitive(fsData data, Type type, ref object result)
        {
            try
            {
                if (type == typeof(bool))
                {
                    if (data.IsBool)
                    {
                        result = data.AsBool;
                    }
                    else if (data.IsInt64 || data.IsDouble)
                    {
                        result = data.AsDouble != 0;
                    }
                    else if (data.IsString)
                    {
                        string text = data.AsString.Trim();
                        long number;
                        result = long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number != 0 : bool.Parse(text);
                    }
                    else
                    {
                        return fsResult.Fail("Expected a bool but got " + data.Type);
                    }
                    return fsResult.Success;
                }
                if (type == typeof(char))
                {
                    if (data.IsString && data.AsString.Length > 0)
                    {
                        result = data.AsString[0];
                        return fsResult.Success;
                    }
                    if (data.IsInt64)
                    {
                        result = (char)data.AsInt64;
                        return fsResult.Success;
                    }
                    return fsResult.Fail("Expected a one-character string but got " + data);
                }
                bool integer = IsInteger(type);
                if (data.IsInt64)
                {
                    result = Convert.ChangeType(data.AsInt64, type, CultureInfo.InvariantCulture);
                }
                else if (data.IsDouble)
                {
                    double number = data.AsDouble;
                    result = integer ? Convert.ChangeType(Math.Truncate(number), type, CultureInfo.InvariantCulture) : Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                }
                else if (data.IsBool)
                {
                    result = Convert.ChangeType(data.AsBool ? 1 : 0, type, CultureInfo.InvariantCulture);
                }
                else if (data.IsString)
                {
                    // Strings are read into every numeric type here. FullSerializer takes a string
                    // only for long and ulong, and only when its Serialize64BitIntegerAsString
                    // setting is on.
                    string text = data.AsString.Trim();
                    long whole;
                    if (integer && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                    {
                        result = Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        double number = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                        result = Convert.ChangeType(integer ? Math.Truncate(number) : number, type, CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    return fsResult.Fail("Expected a number for " + type + " but got " + data.Type);
                }
                return fsResult.Success;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                return fsResult.Fail("Cannot read " + data + " as " + type + ": " + e.Message);
            }
        }

        private fsResult ReadArray(fsData data, Type type, ref object result)
        {
            if (!data.IsList)
            {
                return fsResult.Fail("Expected a list for " + type + " but got " + data.Type);
            }
            Type itemType = type.GetElementType();
            List<fsData> items = data.AsList;
            Array array = Array.CreateInstance(itemType, items.Count);
            fsResult outcome = fsResult.Success;
            for (int i = 0; i < items.Count; i++)
            {
                object item = null;
                outcome += TryDeserialize(items[i], itemType, null, ref item);
                array.SetValue(item, i);
            }
            result = array;
            return outcome;
        }

        private fsResult ReadCollection(fsData data, Type type, Type itemType, ref object result)
        {
            if (!data.IsList)
            {
                return fsResult.Fail("Expected a list for " + type + " but got " + data.Type);
            }
            if (result == null)
            {
                if (type.IsInterface || type.IsAbstract)
                {
                    Type list = typeof(List<>).MakeGenericType(itemType);
                    if (!type.IsAssignableFrom(list))
                    {
                        return fsResult.Fail("Cannot make an instance of " + type);
                    }
                    result = Activator.CreateInstance(list);
                }
                else
                {
                    result = CreateDefaultInstance(type);
                }
            }
            var plainList = result as IList;
            MethodInfo add = plainList == null ? result.GetType().GetMethod("Add", new[] { itemType }) : null;
            if (plainList == null && add == null)
            {
                return fsResult.Fail("No way to add items to " + type);
            }
            if (plainList != null)
            {
                plainList.Clear();
            }
            fsResult outcome = fsResult.Success;
            foreach (fsData itemData in data.AsList)
            {
                object item = null;
                fsResult itemResult = TryDeserialize(itemData, itemType, null, ref item);
                outcome += itemResult;
                if (itemResult.Failed)
                {
                    continue;
                }
                if (plainList != null)
                {
                    plainList.Add(item);
                }
                else
                {
                    add.Invoke(result, new[] { item });
                }
            }
            return outcome;
        }

        private fsResult ReadDictionary(fsData data, Type type, Type keyType, Type valueType, ref object result)
        {
            if (!data.IsDictionary)
            {
                return fsResult.Fail("Expected an object for " + type + " but got " + data.Type);
            }
            if (result == null)
            {
                if (type.IsInterface || type.IsAbstract)
                {
                    Type dictionaryType = typeof(Dictionary<,>).MakeGenericType(keyType, valueType);
                    if (!type.IsAssignableFrom(dictionaryType))
                    {
                        return fsResult.Fail("Cannot make an instance of " + type);
                    }
                    result = Activator.CreateInstance(dictionaryType);
                }
                else
                {
                    result = CreateDefaultInstance(type);
                }
            }
            var plainDictionary = result as IDictionary;
            MethodInfo add = plainDictionary == null ? result.GetType().GetMethod("Add", new[] { keyType, valueType }) : null;
            if (plainDictionary == null && add == null)
            {
                return fsResult.Fail("No way to add entries to " + type);
            }
            if (plainDictionary != null)
            {
                plainDictionary.Clear();
            }
            fsResult outcome = fsResult.Success;
            foreach (KeyValuePair<string, fsData> entry in data.AsDictionary)
            {
                object key = null;
                fsResult keyResult = TryDeserialize(new fsData(entry.Key), keyType, null, ref key);
                object value = null;
                fsResult valueResult = TryDeserialize(entry.Value, valueType, null, ref value);
                outcome += keyResult;
                outcome += valueResult;
                if (keyResult.Failed || valueResult.Failed || key == null)
                {
                    continue;
                }
                if (plainDictionary != null)
                {
                    plainDictionary[key] = value;
                }
                else
                {
                    add.Invoke(result, new[] { key, value });
                }
            }
            return outcome;
        }

        // JSON values as plain objects: Dictionary<string, object>, List<object>, long, double, string, bool or null.
        private static object ToPlainObject(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Boolean:
                    return data.AsBool;
                case fsDataType.Int64:
                    return data.AsInt64;
                case fsDataType.Double:
                    return data.AsDouble;
                case fsDataType.String:
                    return data.AsString;
                case fsDataType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, fsData> entry in data.AsDictionary)
                    {
                        dictionary[entry.Key] = ToPlainObject(entry.Value);
                    }
                    return dictionary;
                case fsDataType.Array:
                    var list = new List<object>();
                    foreach (fsData item in data.AsList)
                    {
                        list.Add(ToPlainObject(item));
                    }
                    return list;
                default:
                    return null;
            }
        }

        private static string KeyToString(object key)
        {
            return Convert.ToString(key, CultureInfo.InvariantCulture);
        }

        private static bool IsInteger(Type type)
        {
            return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
                || type == typeof(uint) || type == typeof(ulong) || type == typeof(ushort) || type == typeof(sbyte);
        }

        private static Type[] GenericArguments(Type type, Type genericDefinition)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == genericDefinition)
            {
                return type.GetGenericArguments();
            }
            foreach (Type face in type.GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == genericDefinition)
                {
                    return face.GetGenericArguments();
                }
            }
            return null;
        }

        private static List<Member> GetMembers(Type type)
        {
            return MemberCache.GetOrAdd(type, FindMembers);
        }

        // Public fields and properties (a property needs a getter and a setter), and non-public ones marked [fsProperty] or [SerializeField];
        // base classes' members first, a member hidden or overridden in a subclass once.
        private static List<Member> FindMembers(Type type)
        {
            var levels = new List<List<Member>>();
            var seen = new HashSet<string>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type level = type; level != null && level != typeof(object) && level != typeof(ValueType); level = level.BaseType)
            {
                var members = new List<Member>();
                foreach (FieldInfo field in level.GetFields(flags))
                {
                    // Only [NonSerialized] excludes a member here. FullSerializer also skips
                    // members marked [fsIgnore].
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(CompilerGeneratedAttribute), false) || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!field.IsPublic && !IsMarked(field))
                    {
                        continue;
                    }
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) || !seen.Add(field.Name))
                    {
                        continue;
                    }
                    members.Add(new Member(field.Name, JsonNameOf(field), field.FieldType, field, null));
                }
                foreach (PropertyInfo property in level.GetProperties(flags))
                {
                    MethodInfo getter = property.GetGetMethod(true);
                    MethodInfo setter = property.GetSetMethod(true);
                    if (getter == null || setter == null || property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    if (!getter.IsPublic && !IsMarked(property))
                    {
                        continue;
                    }
                    if (typeof(Delegate).IsAssignableFrom(property.PropertyType) || !seen.Add(property.Name))
                    {
                        continue;
                    }
                    members.Add(new Member(property.Name, JsonNameOf(property), property.PropertyType, null, property));
                }
                levels.Add(members);
            }
            var all = new List<Member>();
            for (int i = levels.Count - 1; i >= 0; i--)
            {
                all.AddRange(levels[i]);
            }
            return all;
        }

        private static bool IsMarked(MemberInfo member)
        {
            if (member.IsDefined(typeof(fsPropertyAttribute), true))
            {
                return true;
            }
            foreach (object attribute in member.GetCustomAttributes(true))
            {
                if (attribute.GetType().FullName == "UnityEngine.SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        private static string JsonNameOf(MemberInfo member)
        {
            var attribute = member.GetCustomAttribute<fsPropertyAttribute>(true);
            return attribute != null && !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : member.Name;
        }

        private sealed class Member
        {
            public readonly string Name;
            public readonly string JsonName;
            public readonly Type Type;
            private readonly FieldInfo _field;
            private readonly PropertyInfo _property;

            public Member(string name, string jsonName, Type type, FieldInfo field, PropertyInfo property)
            {
                Name = name;
                JsonName = jsonName;
                Type = type;
                _field = field;
                _property = property;
            }

            public object Get(object instance)
            {
                return _field != null ? _field.GetValue(instance) : _property.GetValue(instance, null);
            }

            public void Set(object instance, object value)
            {
                if (_field != null)
                {
                    _field.SetValue(instance, value);
                }
                else
                {
                    _property.SetValue(instance, value, null);
                }
            }
        }
    }
}
