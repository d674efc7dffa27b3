/*
 * Query node that reads a column through an SWQL property reference, which carries the column's
 * type and owning entity.
 */
using ValteMex.Data.SWQL;

namespace ValteMex.Data.Query.Expressions
{
    public interface IColumnExpression : IExpression
    {
        IPropertyReference PropertyRef { get; }
    }
}
