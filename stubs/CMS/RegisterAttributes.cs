// Part of the stand-in for the CMS host (stubs/): the assembly attributes that CMSApplication.Init reads.
using System;

namespace CMS
{
    /// <summary>
    /// Names a module class that the host creates and initializes at start.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RegisterModuleAttribute : Attribute
    {
        public RegisterModuleAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }


    /// <summary>
    /// Names an info class and its object type; the host makes its class and table at start.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RegisterObjectTypeAttribute : Attribute
    {
        public RegisterObjectTypeAttribute(Type type, string objectType)
        {
            Type = type;
            ObjectType = objectType;
        }

        public Type Type { get; }

        public string ObjectType { get; }
    }
}
