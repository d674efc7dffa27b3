/*
 * Rewrites a query expression or select statement for a schema and caller identity and returns the
 * rewritten form, which is declared non-null; two flags report whether entity-level and
 * storage-level limitations are supported.
 */
using JetBrains.Annotations;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;

namespace ValteMex.Data.Query
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Interface")]
    public interface ILimitationProvider 
    {
        [NotNull]IQueryExpr ApplyLimitations(ISchema schema, [NotNull]IQueryExpr query, IIdentity identity);

        [NotNull]ISelectStatement ApplyLimitationsToEntities(ISchema schema, [NotNull]ISelectStatement select, IIdentity identity);

        bool SupportEntityLimitation { get; }

        bool SupportStorageLimitation { get; }
    }
}
