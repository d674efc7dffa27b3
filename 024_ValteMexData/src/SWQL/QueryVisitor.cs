/*
 * Walks the clauses of a SELECT statement, or of every SELECT in a query expression, calling an
 * overridable Visit hook for each part. Each hook returns true to continue or false to stop the
 * whole walk at once, and that result is passed back to the caller of Visit(SwqlExpression). The
 * order is: statement, FROM clause with its sources and joins, SELECT clause and columns, WHERE,
 * GROUP BY, ORDER BY and its columns, then unions. Leave runs only when every hook returned true.
 * The default hooks all return true, so subclasses override only the ones they need.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// Visitor base type that allows certain sections of the query tree to be visited without
    /// needing to dive into the type structure.
    /// </summary>
    [Obsolete("Use ValteMex.Data.SWQL.SwqlExpressionVisitor")]
    internal class QueryVisitor
    {
        /// <summary>
        /// Holds the last expression passed to Visit(SwqlExpression).
        /// </summary>
        private SwqlExpression _query;
        public SwqlExpression Expression
        {
            get { return _query; }
        }

        public virtual bool Visit(SwqlExpression expression)
        {
            _query = expression;

            // Expressions other than a SELECT or a query expression are stored but not walked, and
            // report true.
            if (expression.ExpressionKind == ExpressionKind.Select)
            {
                return QueryWalker.Walk(expression as SelectStatement, this);
            }
            else if (expression.ExpressionKind == ExpressionKind.Query)
            {
                return QueryWalker.Walk(expression as QueryExpr, this);
            }
            return true;
        }

        protected virtual bool Visit(SelectStatement select)
        {
            return true;
        }

        protected virtual bool Visit(SelectClause clause)
        {
            return true;
        }

        protected virtual bool Visit (ColumnExpression selectedItem)
        {
            return true;
        }

        protected virtual bool Visit (FromClause clause)
        {
            return true;
        }

        protected virtual bool Visit (SourceExpression identifier)
        {
            return true;
        }

        protected virtual bool Visit (JoinClause clause)
        {
            return true;
        }

        protected virtual bool Visit (WhereClause clause)
        {
            return true;
        }

        protected virtual bool Visit (GroupByClause clause)
        {
            return true;
        }

        protected virtual bool Visit (OrderByClause clause)
        {
            return true;
        }

        protected virtual bool Visit (OrderByColumn column)
        {
            return true;
        }

        protected virtual bool Visit (UnionClause clause)
        {
            return true;
        }

        protected virtual void Leave (SelectStatement statement)
        {
        }
        
        static class QueryWalker
        {
            public static bool Walk(QueryExpr query, QueryVisitor visitor)
            {
                // Statements are walked in order, and the first one that stops ends the walk for
                // the rest.
                foreach (SelectStatement select in query.SelectStatements)
                {
                    if (!Walk(select, visitor))
                    {
                        return false;
                    }
                }
                
                return true;
            }

            public static bool Walk (SelectStatement selectStatement, QueryVisitor visitor) 
            {
                if (! visitor.Visit(selectStatement))
                {
                    return false;
                }

                // FROM is walked before the SELECT clause, so FROM hooks see the sources before
                // any column.
                if (! VisitFromClause (selectStatement.FromClause, visitor))
                {
                    return false;
                }

                if (! visitor.Visit (selectStatement.SelectClause))
                {
                    return false;
                }

                // visitor.Visit binds to the matching overload through Predicate<T>, and the
                // protected hooks are reachable because the walker is nested in the visitor.
                if (! Enumerate<ColumnExpression>(selectStatement.SelectClause.Columns, visitor.Visit))
                {
                    return false;
                }

                // WHERE, GROUP BY and ORDER BY are passed even when they are absent, so overrides
                // must accept null. ORDER BY columns are walked only when OrderBy is present.
                if (! visitor.Visit (selectStatement.WhereClause))
                {
                    return false;
                }

                if (! visitor.Visit (selectStatement.GroupBy))
                {
                    return false;
                }

                if (! visitor.Visit (selectStatement.OrderBy))
                {
                    return false;
                }

                if (selectStatement.OrderBy != null && ! Enumerate<OrderByColumn>(selectStatement.OrderBy.Columns, visitor.Visit))
                {
                    return false;
                }

                // Union clauses are only passed to their own hook; the walker doesn't descend into
                // their statements.
                if (selectStatement.Unions.Count > 0)
                {
                    if (! Enumerate<UnionClause>(selectStatement.Unions, visitor.Visit))
                    {
                        return false;
                    }
                }
                visitor.Leave(selectStatement);
                return true;
            }

            private static bool VisitFromClause(FromClause fromClause, QueryVisitor visitor)
            {
                // A statement without a FROM clause stops the walk with false before its SELECT
                // clause is reached.
                if (fromClause == null)
                {
                    return false;
                }

                if (! visitor.Visit(fromClause))
                {
                    return false;
                }

                if (! Enumerate<SourceExpression>(fromClause.Sources, visitor.Visit))
                {
                    return false;
                }

                if (! Enumerate<JoinClause>(fromClause.Joins, visitor.Visit))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Stops at the first item for which the hook returns false; an empty sequence yields
            /// true.
            /// </summary>
            static bool Enumerate<T>(IEnumerable<T> enumerable, Predicate<T> predicate)
            {
                foreach (T item in enumerable)
                {
                    if (!predicate(item))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
