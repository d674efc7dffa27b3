/*
 * FROM item: an aliased source with its entity reference and any parameter arguments.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface ISourceExpression : IAliasedExpression
    {
        IEnumerable<IParameterValueExpression> Arguments { get; }

        IEntityReference EntityRef { get; }
    }
}
