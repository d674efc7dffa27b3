namespace ValteMex.Data.Query
{
    using System.Collections.Generic;
    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Query.Expressions;
    using ValteMex.Data.IXROTRA.AST;

    /// <summary>
    /// A provider that can apply a filter expression itself. Callers should check
    /// EntitySupportsFilters before they ask for a filtered relation.
    /// </summary>
    public interface IDataProviderWithFilters : IDataProvider, ISchemaProvider
    {
        /// <summary>
        /// Checks if provider can provide filtered results
        /// </summary>
        /// <returns>True if provider can provide filtered results (otherwise false)</returns>
        bool EntitySupportsFilters(EntityRef entityRef);

        /// <summary>
        /// Creates relation with filters applied
        /// </summary>
        IEnumerable<Tuple> CreateFilteredRelation(EntityRef entityRef, Expression filter);
    }
}
