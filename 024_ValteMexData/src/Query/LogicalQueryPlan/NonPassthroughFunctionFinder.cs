/*
 * Collects the names of functions in a SWQL expression tree that the provider cannot run as
 * written, so a caller can refuse passthrough when the returned set is non-empty. Each function
 * call is tested against the catalog, a fixed post-processed set and its nesting depth, and names
 * that fail go into a case-insensitive set. Nested select statements and each side of a binary
 * expression are handed to fresh finders through FindFunctions and their results merged in, so
 * those subtrees start at zero call depth with their own flags.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
    using System;
    using System.Collections.Generic;

    using ValteMex.Data.Query.Expressions;
    using ValteMex.Data.SWQL.AST;
    using ValteMex.Data.SWQL;
    using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;

    internal class NonPassthroughFunctionFinder : DefaultSwqlExpressionVisitor
	{
        /// <summary>
        /// Names accepted as passthrough whatever the catalog says; lookups ignore case.
        /// </summary>
        private static readonly HashSet<string> postProcessedFunctions = new HashSet<string>(new[] { "SplitStringToArray" }, StringComparer.OrdinalIgnoreCase);

        private readonly HashSet<string> functionNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private readonly IDataProvider _provider;

        private readonly IDataProviderCatalog _catalog;

        private readonly bool _ignorePostProcessedFunctions;

        /// <summary>
        /// True while the outermost select is being visited; any select met during that time is a
        /// nested one.
        /// </summary>
        private bool _inQuery;

        /// <summary>
        /// Depth of function calls enclosing the current node; above zero, a function without
        /// catalog passthrough support is always reported.
        /// </summary>
        private int nestedCallStack;

        private bool _inUnion;

	    protected NonPassthroughFunctionFinder(IDataProvider provider, IDataProviderCatalog catalog, bool ignorePostProcessedFunctions)
	    {
	        _provider = provider;
	        _catalog = catalog;
	        _ignorePostProcessedFunctions = ignorePostProcessedFunctions;
	    }

        internal override void Visit(SelectStatement statement)
        {
            if (!_inQuery)
            {
                _inQuery = true;
                base.Visit(statement);
                _inQuery = false;
                return;
            }

            // The nested finder receives _inUnion as its ignore flag, so single-argument top-level
            // functions in a nested select are ignored only while inside a union clause.
            var functions = FindFunctions(_provider, _catalog, _inUnion, statement);
            foreach (var function in functions)
            {
                this.functionNames.Add(function);
            }
        }

        private static IEnumerable<string> FindFunctions(
            IDataProvider provider,
            IDataProviderCatalog catalog,
            bool ignorePostProcessedFunctions,
            SwqlExpression expression)
        {
            if (catalog == null)
            {
                throw new ArgumentNullException("catalog");
            }

            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            var finder = new NonPassthroughFunctionFinder(provider, catalog, ignorePostProcessedFunctions);
            expression.Accept(finder);

            return finder.functionNames;
        }

	    internal static IEnumerable<string> FindFunctions(
	        IDataProvider provider,
	        IDataProviderCatalog catalog,
	        SwqlExpression expression,
	        bool ignorePostProcessedFunctions = true)
	    {
            return FindFunctions(provider, catalog, ignorePostProcessedFunctions, expression);
	    }

        internal override void Visit(BinaryExpression binary)
        {
            // Each side uses a finder with the ignore flag off, so a top-level single-argument
            // function in a comparison is reported unless the catalog or the fixed set accepts it.
            var functions = FindFunctions(_provider, _catalog, false, binary.Left);
            foreach (var function in functions)
            {
                this.functionNames.Add(function);
            }

            var functionsRight = FindFunctions(_provider, _catalog, false, binary.Right);
            foreach (var function in functionsRight)
            {
                this.functionNames.Add(function);
            }
        }

        internal override void Visit(FunctionCallExpression function)
        {
            if (!this.FunctionIsPassthrough(function))
            {
                this.functionNames.Add(function.FunctionName);
            }

            this.nestedCallStack++;
            base.Visit(function);
            this.nestedCallStack--;
        }

	    internal override void Visit(UnionClause unionClause)
	    {
            _inUnion = true;
            base.Visit(unionClause);
	        _inUnion = false;
	    }

        private bool FunctionIsPassthrough(FunctionCallExpression function)
        {
            FunctionInfo functionInfo;
            // A function the catalog marks passthrough, or one in the fixed set, is accepted at
            // any depth.
            if ((this._catalog.GetFunction(this._provider, function.FunctionName, out functionInfo) && functionInfo.SupportsPassthrough) ||
                postProcessedFunctions.Contains(function.FunctionName))
            {
                return true;
            }

            if (this.nestedCallStack > 0)
            {
                return false;
            }

            // Only top-level calls reach here; with the ignore flag on, F(G(x)) with neither in
            // the catalog accepts F, which has one argument, while G, visited at depth one, is
            // reported.
            return this._ignorePostProcessedFunctions && function.Parameters.Count == 1;
        }
	}
}
