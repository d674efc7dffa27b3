/*
 * Select-list item: an aliased expression that also exposes the property reference it reads.
 */
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    public interface IColumnExpression : IAliasedExpression
    {
        IPropertyReference PropertyRef { get; }
    }
}
