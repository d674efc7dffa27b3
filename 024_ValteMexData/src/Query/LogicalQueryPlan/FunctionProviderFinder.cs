/*
 * Collects the names of the functions called within an SWQL expression tree. FindFunctions builds
 * a fresh visitor, walks the expression with it and returns the gathered names; names differing
 * only in letter case are stored once.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// A visitor to determine the providers used with functions
    /// </summary>
    internal class FunctionProviderFinder : DefaultSwqlExpressionVisitor
    {
        private readonly HashSet<string> functionNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        protected FunctionProviderFinder()
        {
        }

        internal static IEnumerable<string> FindFunctions(IDataProviderCatalog catalog, SwqlExpression expression)
        {
            if (catalog == null) 
                throw new ArgumentNullException("catalog");
            if (expression == null) 
                throw new ArgumentNullException("expression");
            
            var finder = new FunctionProviderFinder();

            expression.Accept(finder);
            // The returned set is the finder's own field, not a copy.
            return finder.functionNames;
        }

        internal override void Visit(FunctionCallExpression function)
        {
            functionNames.Add(function.FunctionName);
            // Delegating to the base visit keeps the default traversal going past this call node.
            base.Visit(function);
        }
    }
}
