using System;
using System.Collections.Generic;
using System.Reflection;
using FullSerializer;

/// <summary>
/// Base of the models' converters: reads a JSON object key by key (DeSerializeProperty) and writes it
/// property by property (DoSerialize, SerializeMember); a subclass overrides the steps for the properties it reads or writes its own way.
/// </summary>
public class ModelConverter<T> : fsConverter
{
    private static readonly Dictionary<Type, List<PropertyInfo>> PropertyCache = new Dictionary<Type, List<PropertyInfo>>();

    public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
    {
        if (!data.IsDictionary)
        {
            return fsResult.Fail("Expected an object for " + storageType + " but got " + data.Type + ": " + data);
        }
        if (instance == null)
        {
            instance = CreateInstance(data, storageType);
        }
        T model = (T)instance;
        fsResult result = fsResult.Success;
        Dictionary<string, fsData> entries = data.AsDictionary;
        foreach (string key in new List<string>(entries.Keys))
        {
            result += DeSerializeProperty(entries, ref model, key);
        }
        instance = model;
        return result;
    }

    public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
    {
        serialized = fsData.CreateDictionary();
        return DoSerialize((T)instance, serialized.AsDictionary);
    }

    // Reads the property named propName from its entry in data (an absent entry leaves it as it is).
    protected virtual fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref T model, string propName)
    {
        fsData propData;
        if (!data.TryGetValue(propName, out propData))
        {
            return fsResult.Success;
        }
        PropertyInfo prop = FindProperty(model.GetType(), propName);
        if (prop == null)
        {
            return fsResult.Success;
        }
        object value = null;
        fsResult result = Serializer.TryDeserialize(propData, prop.PropertyType, ref value);
        if (result.Succeeded)
        {
            prop.SetValue(model, value, null);
        }
        return result;
    }

    // Writes each property of the model through SerializeMember.
    protected virtual fsResult DoSerialize(T model, Dictionary<string, fsData> serialized)
    {
        fsResult result = fsResult.Success;
        foreach (PropertyInfo prop in GetProperties(model.GetType()))
        {
            result += SerializeMember(serialized, prop, prop.GetValue(model, null));
        }
        return result;
    }

    // Writes one property's value under its name.
    protected virtual fsResult SerializeMember(Dictionary<string, fsData> data, PropertyInfo prop, object value)
    {
        fsData propData;
        fsResult result = Serializer.TrySerialize(prop.PropertyType, value, out propData);
        data[prop.Name] = propData;
        return result;
    }

    // The properties a model is read and written by: public, readable and writable, not indexers.
    private static List<PropertyInfo> GetProperties(Type type)
    {
        lock (PropertyCache)
        {
            List<PropertyInfo> props;
            if (PropertyCache.TryGetValue(type, out props))
            {
                return props;
            }
            props = new List<PropertyInfo>();
            var names = new HashSet<string>();
            foreach (PropertyInfo prop in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (prop.CanRead && prop.GetSetMethod(true) != null && prop.GetIndexParameters().Length == 0 && names.Add(prop.Name))
                {
                    props.Add(prop);
                }
            }
            PropertyCache[type] = props;
            return props;
        }
    }

    private static PropertyInfo FindProperty(Type type, string name)
    {
        foreach (PropertyInfo prop in GetProperties(type))
        {
            if (prop.Name == name)
            {
                return prop;
            }
        }
        return null;
    }
}
