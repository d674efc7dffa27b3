using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace ValteMex.InformationService.Linq
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttribute : Attribute
    {
        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public string PropertyName { get; set; }

        public bool Key { get; set; }

        public bool NavigationProperty { get; set; }

            /// <summary>
            /// Type of EntityType: Collection or Not
            /// </summary>
            /// <value>
            /// 
            /// </value>
        public bool NavigationPropertyCollection { get; set; }

        public bool ReadOnly { get; set; }

        public bool Ignore { get; set; }


        /// <summary>
        /// The service property name may differ from the CLR property it decorates.
        /// </summary>
        public PropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        /// <summary>
        /// Gets the specified property type.
        /// </summary>
        /// <param name="type">The type to retrieve attribute for.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The matching property attribute. Null if no match.</returns>
        public static PropertyAttribute Get(Type type, string propertyName)
        {
            // Matched case-insensitively, so "nodeid" finds NodeID; if two properties differ only
            // in case, the first one reflection returns wins.
            var propertyInfo =
                type.GetProperties().FirstOrDefault(p => p.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase));

            if (propertyInfo == null)
                return null;

            // Inherited attributes are included, and only the first is used when more than one is
            // found.
            var attributes = propertyInfo.GetCustomAttributes(typeof(PropertyAttribute), true);

            return attributes.Length == 0 ? null : (PropertyAttribute)attributes[0];
        }
    }
}
