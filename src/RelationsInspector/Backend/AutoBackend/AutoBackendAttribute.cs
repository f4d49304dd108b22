/*
 * Declares three parameterless marker attributes that carry no data. The first may be placed only
 * on classes, and the other two only on properties or fields.
 */
using System;

namespace RelationsInspector.Backend.AutoBackend
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoBackendAttribute : Attribute
    {
        public AutoBackendAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RelatingAttribute : Attribute
    {
        public RelatingAttribute() : base() { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RelatedAttribute : Attribute
    {
        public RelatedAttribute() : base() { }
    }
}
