/*
 * Static entry point that hands out the SWQL expression factory and parser, and holds one
 * process-wide constant expression cache that defaults to a cache which stores nothing.
 */
using ValteMex.Data.Query;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.SWQL.ParseTree
{
    public static class ParseTreeFacade
    {
        public static ISwqlExpressionFactory MakeSwqlExpressionFactory(IDataProviderCatalog catalog)
        {
            return new SwqlExpressionFactory(catalog);
        }

        public static ISwqlParser MakeSwqlParser()
        {
            return new SWQLParser();
        }


        /// <summary>
        /// The field is static and shared, so assigning ConstantExpressionCache replaces the cache
        /// for every later caller in the process.
        /// </summary>
        private static IConstantExpressionCache _constantExpressionCache = new NullConstantExpressionCache();
        public static IConstantExpressionCache ConstantExpressionCache
        {
            get => _constantExpressionCache;
            set => _constantExpressionCache = value;
        }

        /// <summary>
        /// Each GetOrAdd overload simply runs the supplied factory and keeps nothing, so every
        /// lookup builds a fresh expression.
        /// </summary>
        private class NullConstantExpressionCache : IConstantExpressionCache
        {
            public string GetHitRateMessage()
            {
                return "NullConstantExpressionCache always misses.";
            }

            public IConstantExpression GetOrAdd(System.Tuple<ValueType, string> create, System.Func<IConstantExpression> func)
            {
                return func();
            }

            public IConstantExpression GetOrAdd(System.Tuple<ValueType, string, Utility.TypeInformation> create, System.Func<IConstantExpression> func)
            {
                return func();
            }
        }
    }
}
