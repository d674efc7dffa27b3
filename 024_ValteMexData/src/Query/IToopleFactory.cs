/*
 * Builds rows from one of four column descriptions: field metadata, query property references,
 * schema properties, or schema properties together with their data provider.
 */
using System.Collections.Generic;
using ValteMex.Data.SWQL;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Data.Entity.SchemaModel;
using IPropertyReference = ValteMex.Data.SWQL.IPropertyReference;

namespace ValteMex.Data.Query
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Interface")]
    public interface IToopleFactory
    {
        IToople MakeToople(IEnumerable<FieldMetadata> metadata);
        /// <summary>
        /// Here IPropertyReference means the SWQL type, through the alias at the top of the file.
        /// </summary>
        IToople MakeToople(IEnumerable<IPropertyReference> properties);
        IToople MakeToople(IEnumerable<IProperty> properties);
        IToople MakeToople(IDataProvider provider, IEnumerable<IProperty> properties);
    }
}
