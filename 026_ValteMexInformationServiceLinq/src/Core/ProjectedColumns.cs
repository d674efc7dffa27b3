/*
 * Holds what ColumnProjector.ProjectColumns produces. That is the rewritten expression, whose
 * chosen parts now reference the new alias, and the read-only column definitions in ordinal order.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Core
{
    internal sealed class ProjectedColumns
    {
        private Expression projector;

        private ReadOnlyCollection<ColumnsClause> columns;

        internal ProjectedColumns(Expression projector, ReadOnlyCollection<ColumnsClause> columns)
        {
            this.projector = projector;
            this.columns = columns;
        }

        internal Expression Projector => this.projector;

        internal ReadOnlyCollection<ColumnsClause> Columns => this.columns;
    }
}
