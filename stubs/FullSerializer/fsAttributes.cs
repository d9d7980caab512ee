// Stand-in for FullSerializer: the attributes the game's models carry (fsObject naming a converter, fsProperty renaming a member).
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = false)]
    public sealed class fsObjectAttribute : Attribute
    {
        // A subclass of fsConverter that reads and writes the type.
        public Type Converter;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute
    {
        /// <summary>
        /// This stub only has the named form, while FullSerializer also allows [fsProperty] with no
        /// name.
        /// </summary>
        public fsPropertyAttribute(string name)
        {
            Name = name;
        }

        // The JSON key of the member.
        public string Name;
    }
}
