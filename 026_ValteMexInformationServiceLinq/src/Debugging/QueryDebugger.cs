using System;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.Core;

namespace ValteMex.InformationService.Linq.Debugging
{
    /// <summary>
    /// Builds the SWQL text a LINQ query would send, with parameters inlined, without running the
    /// query.
    /// </summary>
    public class QueryDebugger
    {
        /// <summary>
        /// List of methods that we ignore and capture the IQueryable part of expression
        /// </summary>
        private static readonly string[] MethodsToSkip = new[] { "AsEnumerable", "ToArray", "ToList", "ToDictionary", "ToLookup" };

        /// <summary>
        /// Returns the raw query equivalent for this IQueryable expression.
        /// </summary>
        /// <typeparam name="T">The entity type.</typeparam>
        /// <param name="swis">The current <see cref="SwisContext"/> instance.</param>
        /// <param name="source">The expression to be used for the raw query creation.</param>
        /// <returns>The raw query equivalent for the given expression.</returns>
        /// <example>
        /// <code>
        ///   string query = QueryDebugger.GetRawQuery(_swis, () => _swis.Query&lt;Alert&gt;()
        ///        .Where(a => a.Id == 10 || a.Id == 25));
        ///
        ///   // query = SELECT Id FROM IS.Alert WHERE (Id = 10 OR Id = 25)
        /// </code>
        /// </example>
        public static string GetRawQuery<T>(SwisContext swis, Expression<Func<T>> source)
        {
            Expression queryExpression = GetQueryExpression(source);
            return ((SwisQueryProvider) swis.Provider).GetQueryTextWithInlineParameters(queryExpression);
        }

        /// <summary>
        /// Reduces the lambda to an expression over the provider's own queryable, keeping a final
        /// operator such as Count or First.
        /// </summary>
        private static Expression GetQueryExpression(LambdaExpression source)
        {
            // if lambda returns queryable we return Expession which returns queryable
            if (ImplementsIQueryable(source.ReturnType))
            {
                return EvaluateExpression(source);
            }

            MethodCallExpression callExpression = source.Body as MethodCallExpression;
            if (callExpression == null)
            {
                throw new Exception("The expression is not a valid LINQ to SWIS query. It is expected to end with a method call.");
            }

            // if method is skipped we return Expression which returns queryable
            Expression evaluatedExpression = EvaluateExpression(Expression.Lambda(callExpression.Object ?? callExpression.Arguments[0]));
            if (MethodsToSkip.Contains(callExpression.Method.Name))
            {
                return evaluatedExpression;
            }

            // otherwise we continue but replace original source with queryable expression
            if (callExpression.Object == null)
            {
                // Union removes duplicate argument expressions; with distinct arguments it keeps
                // the original order with the source replaced.
                return Expression.Call(null, callExpression.Method,
                    new[] { evaluatedExpression }.Union(callExpression.Arguments.Skip(1)));
            }

            return Expression.Call(evaluatedExpression, callExpression.Method, callExpression.Arguments);
        }

        private static Expression EvaluateExpression(LambdaExpression lambda)
        {
            // Runs the lambda to obtain the queryable, so any code inside the source lambda
            // executes here.
            IQueryable queryable = lambda.Compile().DynamicInvoke() as IQueryable;
            if (queryable == null)
            {
                throw new Exception("Invalid expression!");
            }

            // Only queryables that implement IQuerySet can be translated; anything else would run
            // in memory.
            if (!ImplementsIQuerySet(queryable.GetType()))
            {
                throw new Exception("Query will be evaluated locally!");
            }

            return queryable.Expression;
        }

        private static bool ImplementsIQueryable(Type type)
        {
            // Interfaces are matched by name only, so a same-named interface from another
            // namespace also passes.
            return !(type.GetInterface(typeof(IQueryable).Name) == null);
        }

        private static bool ImplementsIQuerySet(Type type)
        {
            return !(type.GetInterface(typeof(IQuerySet<>).Name) == null);
        }
    }
}
