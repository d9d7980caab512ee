// Stand-in for FullSerializer: fsConverter, the base of the converters that [fsObject(Converter = ...)] names on a model.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public abstract class fsConverter
    {
        // The serializer that runs this converter; set before it is called.
        public fsSerializer Serializer;

        // Whether a converter added with fsSerializer.AddConverter handles the type.
        public virtual bool CanProcess(Type type)
        {
            return false;
        }

        // The object TryDeserialize fills when the caller passed none: a new storageType made with its parameterless constructor.
        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return fsSerializer.CreateDefaultInstance(storageType);
        }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        // Writes value under name; overrideConverterType, when not null, is the converter to write it with.
        protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, T value)
        {
            fsData memberData;
            fsResult result = Serializer.TrySerialize(typeof(T), overrideConverterType, value, out memberData);
            if (result.Succeeded)
            {
                data[name] = memberData;
            }
            return result;
        }

        // Reads the value under name; fails when the key is absent.
        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, out T value)
        {
            fsData memberData;
            if (!data.TryGetValue(name, out memberData))
            {
                value = default(T);
                return fsResult.Fail("Unable to find member \"" + name + "\"");
            }
            object storage = null;
            fsResult result = Serializer.TryDeserialize(memberData, typeof(T), overrideConverterType, ref storage);
            value = storage == null ? default(T) : (T)storage;
            return result;
        }
    }
}
