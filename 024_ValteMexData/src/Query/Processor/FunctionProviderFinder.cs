/*
 * Walks a SWQL expression tree and, at each function call, records the function name. When the
 * catalog maps that function to a data provider, it also adds the provider to a caller-owned set.
 * FindProviders fills the supplied set. FindFunctions uses a throwaway provider set and returns
 * the collected names. Both create a fresh finder per call, so names never carry over between
 * expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;
using ValteMex.Logging;

namespace ValteMex.Data.Query.Processor
{
    // This visitor can find the data providers that provide a functionality used by
    // a statement that is being visited. Functions are found and resolved to corresponding
    // providers and added to the list provided to the visitor.
    internal class FunctionProviderFinder : DefaultSwqlExpressionVisitor
    {
        private HashSet<string> providers;
        private IDataProviderCatalog catalog;
        /// <summary>
        /// Names compare ignoring case, so Count and COUNT are recorded once.
        /// </summary>
        private HashSet<string> functionNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);


        public FunctionProviderFinder(HashSet<string> providers, IDataProviderCatalog catalog)
        {
            this.providers = providers;
            this.catalog = catalog;
        }


        public static void FindProviders(HashSet<string> providers, IDataProviderCatalog catalog, SwqlExpression expression)
        {
            if (providers == null) throw new ArgumentNullException("providers");
            if (catalog == null) throw new ArgumentNullException("catalog");
            if (expression == null) throw new ArgumentNullException("expression");

            var finder = new FunctionProviderFinder(providers, catalog);
            expression.Accept(finder);
        }

        public static IEnumerable<string> FindFunctions(IDataProviderCatalog catalog, SwqlExpression expression)
        {
            if (catalog == null) throw new ArgumentNullException("catalog");
            if (expression == null) throw new ArgumentNullException("expression");

            var finder = new FunctionProviderFinder(new HashSet<string>(), catalog);
            expression.Accept(finder);
            // The returned set is the finder's own case-insensitive field.
            return finder.functionNames;
        }

        internal override void Visit(FunctionCallExpression function)
        {
            functionNames.Add(function.FunctionName);
            string provider;
            if (catalog.TryGetDataProviderForFunction(function.FunctionName, out provider))
            {
                // Providers go into a set, so several functions served by one provider add it only
                // once.
                providers.Add(provider); 
            }
            base.Visit(function);
        }
    }
}
