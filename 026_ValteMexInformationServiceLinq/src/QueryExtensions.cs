namespace ValteMex.InformationService.Linq
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using ValteMex.InformationService.Linq.Core;

    /// <summary>
    /// LINQ extension methods
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class QueryExtensions
    {
        /// <summary>
        /// Associated the current query with the SWIS for Aggregates
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="Result"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IQueryable<Result> GroupingBy<T, Result>(this IQueryable<T> source,
           Expression<Func<T, object[]>> groupBy, Expression<Func<T, AggregateFunc, Result>> aggregates)
        {
            // Both lambdas are quoted into the tree below, so a null here would only fail later
            // inside the provider; checking now fails at the call site.
            if (groupBy == null)
                throw new ArgumentException("groupBy");

            if (aggregates == null)
                throw new ArgumentException("aggregates");

            // The call records this very method, closed over T and Result, as a node in the tree.
            // The provider must match on this method to read the grouping, so renaming it or
            // changing its parameters breaks translation.
            return source.Provider.CreateQuery<Result>(
                Expression.Call(
                    null,
                    ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T), typeof(Result)),
                    new Expression[] { source.Expression, Expression.Quote(groupBy), Expression.Quote(aggregates) }));
        }

        /// <summary>
        /// Associated the current query with the SWIS to be grouped
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="groupBy"></param>
        /// <returns></returns>
        public static IQueryable<T> GroupingBy<T>(this IQueryable<T> source,
           Expression<Func<T, object[]>> groupBy)
        {
            // Without an aggregates lambda the element type stays T, so grouping only collapses
            // duplicate key rows.
            if (groupBy == null)
                throw new ArgumentException("groupBy");

            return source.Provider.CreateQuery<T>(
                Expression.Call(
                    null,
                    ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                    new Expression[] { source.Expression, Expression.Quote(groupBy)}));
        }

        /// <summary>
        /// Associates the current query with the SWIS to be aligned with the NoLock option.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IQueryable<T> WithNoLock<T>(this IQuerySet<T> source)
        {
            // For any other provider the hint is dropped and the source comes back unchanged, so
            // the same query also runs over in-memory sets.
            if (!(source.Provider is SwisQueryProvider))
                return source;

            return source.Provider.CreateQuery<T>(
                Expression.Call(
                    null,
                    ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                    new Expression[] { source.Expression }));
        }

        /// <summary>
        /// Associated the current query with the SWIS for adding limitation.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IQueryable<T> WithLimitation<T>(this IQuerySet<T> source, Expression<int> id)
        {
            if (!(source.Provider is SwisQueryProvider))
                return source;

            // The value is wrapped as a constant holding the expression itself, not its int value,
            // so the provider receives an Expression<int> node.
            return source.Provider.CreateQuery<T>(
                Expression.Call(
                    null,
                    ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                    new Expression[] { source.Expression, Expression.Constant(id) }));
        }

        /// <summary>
        /// Overload for a plain int limit on any queryable; the number goes into the tree as a
        /// constant, for example 10 becomes Constant(10).
        /// </summary>
        public static IQueryable<T> WithLimitation<T>(this IQueryable<T> source, int id)
        {
            if (!(source.Provider is SwisQueryProvider))
                return source;

            return source.Provider.CreateQuery<T>(
                Expression.Call(
                    null,
                    ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                    new Expression[] { source.Expression, Expression.Constant(id) }));
        }

        /// <summary>
        /// Executes the as left join operation on a query set associated with a specified provider.
        /// </summary>
        /// <typeparam name="T">The type of the items in the query set.</typeparam>
        /// <param name="source">The query set associated with the provider.</param>
        /// <returns>The modified query set with the as left join operation applied.</returns>
        public static IQueryable<T> AsLeftJoin<T>(this IQuerySet<T> source)
        {
            // Marks the set so the provider emits a left join instead of an inner join; other
            // providers ignore it.
            if (!(source.Provider is SwisQueryProvider))
                return source;

            return source.Provider.CreateQuery<T>(
                Expression.Call(
                    null,
                    ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                    new Expression[] { source.Expression }));
        }

        /// <summary>
        /// Executes an as left join operation on a query set using the provided queryable.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the query set.</typeparam>
        /// <param name="source">The query set to perform the operation on.</param>
        /// <returns>A new queryable object that represents the result of the as left join operation.</returns>
        public static IQueryable<T> AsLeftJoin<T>(this IQueryable<T> source)
        {
            if (!(source.Provider is SwisQueryProvider))
                return source;

            return source.Provider.CreateQuery<T>(
                Expression.Call(
                    null,
                    ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                    new Expression[] { source.Expression }));
        }
    }
}
