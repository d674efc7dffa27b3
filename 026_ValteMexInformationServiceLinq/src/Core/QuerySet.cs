/*
 * Wraps a query provider and an expression tree so that LINQ operators can build on the set. When
 * the provider's Queryables map holds a factory for T, the expression, element type, provider and
 * query text all come from a freshly built queryable from that factory, not from this set's own
 * fields. Enumeration uses the resolved provider directly when that provider is itself enumerable,
 * and otherwise executes the resolved expression. LoadEntity records a type in the provider's
 * LoadedProperties list only when no factory is registered for T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Core
{
    public class QuerySet<T> : IQuerySet<T>
    {
        private BaseQueryProvider provider;
        private Expression expression;

        protected QuerySet()
        {
        }

        public QuerySet(BaseQueryProvider provider, Expression expression = null)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));

            if (expression == null)
            {
                // With no expression given, the root of the tree is a constant holding this set
                // itself.
                this.expression = Expression.Constant(this);
            }
            else
            {
                // Any other root must have a type assignable to IQueryable<T>, or the constructor
                // throws.
                if (!typeof(IQueryable<T>).IsAssignableFrom(expression.Type))
                    throw new ArgumentOutOfRangeException(nameof(expression));

                this.expression = expression;
            }

            this.provider = provider;
        }

        #region IQueryable

        Expression IQueryable.Expression => GetExpression();

        Type IQueryable.ElementType => GetElementType();

        IQueryProvider IQueryable.Provider => GetProvider();

        public IEnumerator<T> GetEnumerator()
        {
            IQueryProvider queryProvider = GetProvider();
            // A provider that itself yields T is enumerated as it is, without calling Execute.
            if (queryProvider is IEnumerable<T> enumerable)
            {
                return enumerable.GetEnumerator();
            }
            // Execute's result must be an IEnumerable<T>, or the cast throws InvalidCastException.
            return ((IEnumerable<T>)queryProvider.Execute(GetExpression())).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            IQueryProvider queryProvider = GetProvider();
            if (queryProvider is IEnumerable enumerable)
            {
                return enumerable.GetEnumerator();
            }
            return ((IEnumerable)queryProvider.Execute(GetExpression())).GetEnumerator();
        }

        #endregion IQueryable

        #region IQuerySet

        public virtual IQuerySet<T> LoadEntity<TP>()
        {
            if (!provider.Queryables.ContainsKey(typeof(T)))
            {
                var type = typeof(TP);
                // This check keeps each type listed once, so repeated calls with the same TP add
                // it a single time.
                if (!provider.LoadedProperties.Contains(type))
                {
                    provider.LoadedProperties.Add(type);
                }
            }
            return this;
        }

        #endregion IQuerySet

        public override string ToString()
        {
            if (provider.Queryables.TryGetValue(typeof(T), out var queryable))
                return queryable().ToString();

            return provider.GetQueryText(expression);
        }

        public string ToDebugString()
        {
            return provider.ToString();
        }

        protected virtual Expression GetExpression()
        {
            // The factory is invoked again on every call, so each access may build a new
            // queryable.
            if (provider.Queryables.TryGetValue(typeof(T), out var queryable))
                return queryable().Expression;

            return expression;
        }

        protected virtual Type GetElementType()
        {
            if (provider.Queryables.TryGetValue(typeof(T), out var queryable))
                return queryable().ElementType;

            return typeof(T);
        }

        protected virtual IQueryProvider GetProvider()
        {
            if (provider.Queryables.TryGetValue(typeof(T), out var queryable))
                return queryable().Provider;

            return provider;
        }
    }
}
