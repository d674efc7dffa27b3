using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.Helpers;
using ValteMex.InformationService.Linq.Optimalizations;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Core
{
    /// <summary>
    /// Default implementation of the IQueryProvider interface.
    /// </summary>
    /// <remarks>
    /// Query providers are used by the LINQ infrastructure to execute LINQ queries and create new instances
    /// of IQueryable(T). Essentially the provider is a factory through which IQueryable(T) objects are created.
    /// But the provider shoudl also function as the mechanism for running queries against the underlyinng data source.
    /// </remarks>
    public abstract class BaseQueryProvider : IQueryProvider, IDisposable
    {
        /// <summary>
        /// Returns parse expression to query text
        /// </summary>
        public abstract string GetQueryText(Expression expression);

        /// <summary>
        /// Executes expression
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="singleValueResult"></param>
        /// <returns></returns>
        public abstract object Execute(Expression expression, bool singleValueResult);

        /// <summary>
        /// Collects AppendError entries; the setter is internal so only this assembly can replace
        /// the list.
        /// </summary>
        public IList<AppendError> AppendErrors { get; internal set; }

        public IList<Type> LoadedProperties => this.loadedProperties;

        /// <summary>
        /// Maps an entity type to a factory that returns its root queryable.
        /// </summary>
        public IDictionary<Type, Func<IQueryable>> Queryables { get; }

        private readonly IList<Type> loadedProperties = new List<Type>();

        protected BaseQueryProvider()
        {
            Queryables = new Dictionary<Type, Func<IQueryable>>();
            AppendErrors = new List<AppendError>();
        }

        IQueryable<TEntity> IQueryProvider.CreateQuery<TEntity>(Expression expression)
        {
            return new QuerySet<TEntity>(this, expression);
        }

        /// <summary>
        /// Non-generic CreateQuery, used by LINQ when only the runtime element type is known.
        /// </summary>
        IQueryable IQueryProvider.CreateQuery(Expression expression)
        {
            Type elementType = TypeHelper.GetElementType(expression.Type);
            try
            {
                return
                    (IQueryable)
                        Activator.CreateInstance(typeof(QuerySet<>).MakeGenericType(elementType), new object[] { this, expression });
            }
            catch (TargetInvocationException tie)
            {
                // Rethrows the constructor's real exception instead of the reflection wrapper; its
                // original stack trace is lost.
                throw tie.InnerException;
            }
        }

        TEntity IQueryProvider.Execute<TEntity>(Expression expression)
        {
            // The generic overload is used for single-value operators like Count or First, so it
            // asks for a single value.
            return (TEntity)Execute(expression, singleValueResult: true);
        }

        object IQueryProvider.Execute(Expression expression)
        {
            return Execute(expression, singleValueResult: false);
        }

        /// <summary>
        /// The method parses provided expression in to SWQL string and projection delegate.
        /// </summary>
        /// <param name="expr">The expression which must be parsed.</param>
        /// <returns>ParsingResult with gathered information.</returns>
        protected ParsingResult Parse(Expression expr)
        {
            SelectClause tree = null;
            QueryExpression q = expr as QueryExpression;

            // if expr is QueryExpression it is already compiled and we don't have to go through optimalization phase.
            // Only varifying if projector is right.
            if (q == null)
            {
                // Evaluates parts of the expression that do not depend on query data into
                // constants before translation.
                Expression exp = Evaluator.PartialEval(expr);
                exp = exp.Accept(new EntityTypeDetector(this));
                tree = exp.Accept<QueryExpression>(new LinqAnalyzer(this)).Tree;

                // analyze and optimize tree
                tree = tree.Accept<SelectClause>(new OrderByReordering());
                tree = tree.Accept<SelectClause>(new UnusedColumnRemover());
                tree = tree.Accept<SelectClause>(new RedundantSubqueryRemover());
            }
            else
            {
                tree = q.Tree;
            }

            // projector is delegate which we call after row is read from swis
            // [RowReader -> Projector -> IEnumerable<T>] pipeline
            QueryStringWithParams querySeed = new SwqlCommandBuilder().GetQueryStringWithParams(tree);
            // The projector turns each row read from the service into the result type, using the
            // tree's alias.
            LambdaExpression projector = new ProjectionSubstituter().Substitute(tree.Projection, tree.Alias);
            return new ParsingResult
            {
                Query = querySeed,
                Projector = projector
            };
        }

        public virtual void Dispose()
        {
        }
    }
}
