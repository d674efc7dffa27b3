/*
 * Wraps a column property reference as a variable reference of kind Column, taking its type from
 * the column and handing the same reference back through Column.
 */
using ValteMex.Data.Utility;
using ValteMex.Data.SWQL;

namespace ValteMex.Data.Query.LogicalQueryPlan {
    /// <summary>
    /// Represents a reference to a column in a relation
    /// </summary>
    internal class ColumnVarRef : VarRef
    {
        internal ColumnVarRef(QualifiedName name, IPropertyReference column)
            : base(name, VarRefKind.Column, column.Type, column)
        {
            ArgumentCheck.NotNull(column, "column");
        }

        internal IPropertyReference Column
        {
            get { return PropertyRef; }
        }

        public override string ToString()
        {
            // Renders the column identity followed by its alias in parentheses.
            return string.Format("{0} ({1})", Column.Identity, Column.Alias);
        }
    }
}
