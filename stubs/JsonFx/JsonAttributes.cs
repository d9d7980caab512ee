// Stand-in for JsonFx.Json: the markers the game's models carry (opt-in serialization, member names to ignore); nothing in the game reads them.
using System;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true)]
    public class JsonOptInAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute(string jsonName)
        {
            Name = jsonName;
        }

        public string Name { get; }

        public bool Ignore { get; set; }
    }
}
