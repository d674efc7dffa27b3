/*
 * A source entity as a query sees it: its alias, full name, reachable properties and any parameter
 * arguments.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface IEntityReference
    {
        string Alias { get; }

        string FullName { get; }

        IEnumerable<IPropertyReference> Properties { get; }

        IEnumerable<IParameterValueExpression> Arguments { get; }
    }
}
