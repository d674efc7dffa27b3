/*
 * Marks types that may be invoked from dynamic LINQ, and IsAllowedToInvoke checks a given type for
 * this attribute.
 */
using System;

namespace ValteMex.Orion.Core.Common.Dynamic
{
    public class DynamicLinqInvocationAllowedAttribute : Attribute
    {
        public static bool IsAllowedToInvoke(Type parent)
        {
            return Attribute.IsDefined(parent, typeof(DynamicLinqInvocationAllowedAttribute));
        }
    }
}
