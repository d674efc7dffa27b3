/*
 * Catalogue of functions an expression evaluator can call, listed whole or looked up by name.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions
{
    public interface IFunctionsDefinition
    {
        IEnumerable<FunctionInfo> PredefinedFunctions { get; }

        FunctionInfo GetFunction(string name);
    }
}
