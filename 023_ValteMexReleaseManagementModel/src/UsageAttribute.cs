/*
 * Marks ResourceType enum fields with two flags, IsInternal and HasContent, and reads those flags
 * back for a given enum value.
 */
using System;
using System.Linq;

namespace ValteMex.ReleaseManagement.Model
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class UsageAttribute : Attribute
    {
        public UsageAttribute()
        {
            IsInternal = false;
            HasContent = false;
        }

        public bool IsInternal { get; set; }
        public bool HasContent { get; set; }

        /// <summary>
        /// An enum value whose field has no UsageAttribute gets a fresh default instance with both
        /// flags false. A numeric value that is not defined in the enum has no name, so GetField
        /// receives null and throws.
        /// </summary>
        public static UsageAttribute Get(ResourceType value)
            => typeof(ResourceType).GetField(Enum.GetName(typeof(ResourceType), value))
                .GetCustomAttributes(false).OfType<UsageAttribute>()
                .FirstOrDefault() ?? new UsageAttribute();
    }
}
