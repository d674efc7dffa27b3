/*
 * A class-only attribute carrying one Type; the parameterless constructor leaves it null until the
 * property is set.
 */
namespace ValteMex.DepInjectedClassWalker
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class DependsOnAttribute : Attribute
    {
        public DependsOnAttribute()
        {
        }

        public DependsOnAttribute(Type type)
        {
            this.Type = type;
        }

        public Type Type { get; set; }
    }
}
