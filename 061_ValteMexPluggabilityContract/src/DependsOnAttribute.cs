using System;

namespace ValteMex.Pluggability.Contract
{
    /// <summary>
    /// An attribute that can be used to indicate dependency on another plugin
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DependsOnAttribute : Attribute
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DependsOnAttribute()
        {
        }

        /// <summary>
        /// Convenience ctor to set the Type
        /// </summary>
        /// <param name="type"></param>
        public DependsOnAttribute(Type type)
        {
            // Not checked for null, so a null type is kept as it stands. This ctor only saves
            // writing the Type property in an attribute usage.
            this.Type = type;
        }

        /// <summary>
        /// The type of the plugin depended upon.
        /// </summary>
        public Type Type { get; set; }
    }
}
