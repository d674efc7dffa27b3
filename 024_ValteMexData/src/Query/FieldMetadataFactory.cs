/*
 * Turns property lists into FieldMetadata arrays, numbering each field by its position in the
 * input, so three properties get ordinals 0, 1 and 2 in enumeration order. Types come from the
 * property reference itself, from TypeHelper by type name, or from the provider when TypeHelper
 * does not know the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using ValteMex.Data.Entity.SchemaModel;
using IPropertyReference = ValteMex.Data.SWQL.IPropertyReference;

namespace ValteMex.Data.Query
{
    public static class FieldMetadataFactory
    {
        public static FieldMetadata[] Create(IEnumerable<IPropertyReference> properties)
        {
            return properties
                .Select((p, i) => new FieldMetadata(i, p.Identity, p.Type))
                .ToArray ();
        }

        public static FieldMetadata[] Create(IEnumerable<IProperty> properties)
        {
            return properties
                .Select((p, i) => new FieldMetadata(i, p.Name, TypeHelper.GetDataType(p.TypeName)))
                .ToArray();
        }

        /// <summary>
        /// Differs from the overload above only in that unknown type names are translated by the
        /// provider instead of going to TypeHelper.GetDataType.
        /// </summary>
        public static FieldMetadata[] Create(IDataProvider provider, IEnumerable<IProperty> properties)
        {
            return properties
                .Select((p, i) => new FieldMetadata(i, p.Name, GetDataType (provider, p)))
                .ToArray();
        }

        /// <summary>
        /// Known names win: a type name TypeHelper recognises never reaches provider.TranslateType,
        /// so a provider cannot override built-in types.
        /// </summary>
        private static TypeInformation GetDataType(IDataProvider provider, IProperty property)
        {
            return TypeHelper.IsKnownType(property.TypeName)
                ? TypeHelper.GetDataType(property.TypeName)
                : provider.TranslateType(property.TypeName);
        }
    }
}
