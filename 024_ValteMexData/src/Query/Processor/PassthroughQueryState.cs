/*
 * Holds the property references mapped directly and those mapped to a SWQL expression. Both start
 * empty and are exposed as the same mutable instances.
 */
using System.Collections.Generic;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor;

internal sealed class PassthroughQueryState
{
    internal List<PropertyRef> DirectMapping => this.directMapping;
    internal Dictionary<PropertyRef, SwqlExpression> FunctionMapping => this.functionMapping;

    private List<PropertyRef> directMapping = new List<PropertyRef>();
    private Dictionary<PropertyRef, SwqlExpression> functionMapping = new Dictionary<PropertyRef, SwqlExpression>();
}
