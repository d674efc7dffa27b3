using System;
using System.Globalization;

namespace ValteMex.NTM.Data.Models
{
    /// <summary>
    /// A custom property value of a net object (node) in the map.
    /// </summary>
    public class CustomProperty
    {
        public CustomProperty(CustomPropertyType propertyType)
        {
            PropertyType = propertyType;
        }

        public int Id { get; set; }

        public int NetObjectId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public CustomPropertyType PropertyType { get; private set; }

        /// <summary>
        /// The value a node gets for a property it has no value of.
        /// </summary>
        public static string GetDefaultValueForType(CustomPropertyType type)
        {
            switch (type)
            {
                case CustomPropertyType.Integer:
                case CustomPropertyType.Float:
                    return "0";
                case CustomPropertyType.Boolean:
                    return bool.FalseString;
                case CustomPropertyType.DateTime:
                    return DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
                default:
                    return string.Empty;
            }
        }
    }
}
