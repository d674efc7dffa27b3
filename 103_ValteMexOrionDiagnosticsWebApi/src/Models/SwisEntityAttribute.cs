using System;
using System.Linq;

namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// The SWIS entity that a diagnostics object type stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SwisEntityAttribute : Attribute
    {
        public SwisEntityAttribute(string entity)
        {
            Entity = entity;
        }

        public string Entity { get; }
    }

    public static class DiagnosticsObjectTypeExtensions
    {
        /// <summary>
        /// The SWIS entity of the type, or null for the server types.
        /// </summary>
        public static string GetSwisEntity(this DiagnosticsObjectType type)
        {
            var field = typeof(DiagnosticsObjectType).GetField(type.ToString());
            return field?.GetCustomAttributes(typeof(SwisEntityAttribute), false).Cast<SwisEntityAttribute>().FirstOrDefault()?.Entity;
        }
    }
}
