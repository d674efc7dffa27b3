/*
 * Translates a LINQ expression tree over query sets into a tree of SWQL select clauses wrapped in
 * QueryExpression nodes. VisitMethodCall sends each supported Queryable, Enumerable or
 * QueryExtensions operator to a Process method. Each Process method first visits its source, which
 * yields the inner QueryExpression. It then maps the lambda parameters to that source's projection
 * in the shared map, visits the lambda bodies so that member accesses become column expressions,
 * and wraps everything in a new SelectClause with a fresh alias. Table roots become projections in
 * VisitConstant, and the alias counter, ThenBy list and ordered flag persist across the whole
 * visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.Helpers;
using ValteMex.InformationService.Linq.SWQL;
namespace ValteMex.InformationService.Linq.Core
{
    /// <summary>
    /// Visitor whose overrides and Process methods together rewrite a query expression. Instance
    /// state carries over from one call to the next, so aliases keep counting up and parameter
    /// mappings accumulate.
    /// </summary>
    public class LinqAnalyzer : SwqlTreeVisitor
    {
        /// <summary>
        /// Result of mapping an entity type: a MemberInit projector that rebuilds the entity from
        /// column expressions, plus the flat list of columns that must be selected for it.
        /// </summary>
        public class PropertyInformation
        {
            public Expression Projector { get; set; }
            public List<ColumnsClause> Columns = new List<ColumnsClause>();

            public PropertyInformation()
            {
                Projector = null;
                Columns = new List<ColumnsClause>();
            }
        }

        /// <summary>
        /// Walks a Select body before translation so that calls the SELECT list cannot express are
        /// rejected up front.
        /// </summary>
        private readonly SelectSupportedFunctionsVisitor _selectSupportedFunctionsVisitor = new SelectSupportedFunctionsVisitor();

        /// <summary>
        /// Built with CanBeColumn as its predicate, so only nodes of the extended Column type are
        /// lifted into select columns.
        /// </summary>
        private readonly ColumnProjector columnProjector;
        /// <summary>
        /// Maps each lambda parameter to the projection of the query it ranges over. VisitParameter
        /// uses it to replace the parameter, and VisitMember then resolves member accesses against
        /// that projection. Entries are overwritten when the same parameter is mapped again.
        /// </summary>
        private readonly Dictionary<ParameterExpression, Expression> map;
        /// <summary>
        /// ThenBy keys collected while walking down from the outermost call, consumed by the next
        /// ProcessOrderBy reached in the source.
        /// </summary>
        private List<OrderByClause> thenBys;

        /// <summary>
        /// Feeds GetNextAlias, so every select and source in one translation gets a distinct name.
        /// </summary>
        private int aliasCount;
        /// <summary>
        /// Set by OrderBy and ThenBy processing. CreatePagedQuery requires it before it applies
        /// Skip or ElementAt row ranges.
        /// </summary>
        private bool isOrdered;

        private readonly BaseQueryProvider queryProvider;

        internal LinqAnalyzer(BaseQueryProvider queryProvider)
        {
            this.queryProvider = queryProvider;

            columnProjector = new ColumnProjector(CanBeColumn);

            map = new Dictionary<ParameterExpression, Expression>();
        }

        private bool CanBeColumn(Expression expression)
        {
            // ColumnExpression nodes carry this extended node type, cast into the ExpressionType
            // space.
            return expression.NodeType == (ExpressionType)ExtendedExpressionType.Column;
        }

        /// <summary>
        /// Lambdas passed to Queryable methods arrive wrapped in Quote nodes. This unwraps any
        /// number of them so the caller can cast the result to LambdaExpression.
        /// </summary>
        private static Expression StripQuotes(Expression e)
        {
            while (e.NodeType == ExpressionType.Quote)
                e = ((UnaryExpression)e).Operand;
            return e;
        }

        private string GetNextAlias()
        {
            // Post-increment, so the first call returns "t0", the next "t1", and so on.
            return "t" + aliasCount++;
        }

        private ProjectedColumns ProjectColumns(Expression expression, string newAlias, params string[] existingAlias)
        {
            return columnProjector.ProjectColumns(expression, newAlias, existingAlias);
        }

        /// <summary>
        /// Only operators declared on Queryable, Enumerable or QueryExtensions are translated here.
        /// Calls on any other type go to the base visitor unchanged.
        /// </summary>
        protected override Expression VisitMethodCall(MethodCallExpression m)
        {
            if (m.Method.DeclaringType == typeof(Queryable) || m.Method.DeclaringType == typeof(Enumerable) || m.Method.DeclaringType == typeof(QueryExtensions))
            {
                switch (m.Method.Name)
                {
                    case "First":
                    case "FirstOrDefault":
                        // For operators with an optional predicate overload, the lambda is the
                        // second argument only when there are more than one, so null means the
                        // parameterless form.
                        return ProcessFirstOrDefault(m.Type, m.Arguments[0], m.Arguments.Count > 1 ? (LambdaExpression)StripQuotes(m.Arguments[1]) : null);
                    case "ElementAt":
                    case "ElementAtOrDefault":
                        return ProcessElementAtOrDefault(m.Arguments[0], m.Arguments[1]);
                    case "Last":
                        //Due to many problems - better to use here descending order
                        throw new NotSupportedException("The query operator Last is not supported. Please use OrderByDescending().First() instead.");
                    case "LastOrDefault":
                        //Due to many problems - better to use here descending order
                        throw new NotSupportedException("The query operator LastOrDefault is not supported. Please use OrderByDescending().FirstOrDefault() instead.");
                    case "Count":
                        return ProcessCount(m.Type, m.Arguments[0], m.Arguments.Count > 1 ? (LambdaExpression)StripQuotes(m.Arguments[1]) : null);
                    case "Distinct":
                        return ProcessDistinct(m.Type, m.Arguments[0], m.Arguments.Count > 1 ? (LambdaExpression)StripQuotes(m.Arguments[1]) : null);
                    case "Any":
                        return ProcessAny(m.Type, m.Arguments[0], m.Arguments.Count > 1 ? (LambdaExpression)StripQuotes(m.Arguments[1]) : null);
                    case "Where":
                        return ProcessWhere(m.Type, m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]));
                    case "Contains":
                        return ProcessContains(m);
                    case "Select":
                        return ProcessSelect(m.Type, m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]));
                    case "Join":
                        return ProcessJoin(m.Type, m.Arguments[0], m.Arguments[1], (LambdaExpression)StripQuotes(m.Arguments[2]), (LambdaExpression)StripQuotes(m.Arguments[3]), (LambdaExpression)StripQuotes(m.Arguments[4]));
                    case "AsLeftJoin":
                        return ProcessAsLeftJoin(m.Arguments[0]);
                    case "SelectMany":
                        // Only the two- and three-argument forms are handled. Any other count
                        // breaks out of the switch and reaches the NotSupportedException below.
                        if (m.Arguments.Count == 2)
                            return ProcessSelectMany(m.Type, m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]), null);
                        else if (m.Arguments.Count == 3)
                            return ProcessSelectMany(m.Type, m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]), (LambdaExpression)StripQuotes(m.Arguments[2]));
                        break;
                    case "OrderBy":
                        return ProcessOrderBy(m.Type, m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]), OrderType.Ascending);
                    case "OrderByDescending":
                        return ProcessOrderBy(m.Type, m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]), OrderType.Descending);
                    case "ThenBy":
                        return ProcessThenBy(m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]), OrderType.Ascending);
                    case "ThenByDescending":
                        return ProcessThenBy(m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]), OrderType.Descending);
                    case "Skip":
                        return ProcessSkip(m.Arguments[0], m.Arguments[1]);
                    case "Take":
                        return ProcessTake(m.Arguments[0], m.Arguments[1]);
                    case "WithNoLock":
                        return ProcessWithNoLock(m.Arguments[0]);
                    case "WithLimitation":
                        return ProcessWithLimitation(m.Arguments[0], m.Arguments[1]);
                    case "GroupingBy":
                        return ProcessGroupingBy(m.Type, m.Arguments[0], (LambdaExpression)StripQuotes(m.Arguments[1]), m.Arguments.Count == 3 ? (LambdaExpression)StripQuotes(m.Arguments[2]) : null);
                }
                // Reached by any method name not listed above, and by SelectMany with an
                // unexpected argument count.
                throw new NotSupportedException("The method '" + m.Method.Name + "' is not supported, use it after AsEnumerable() call");
            }

            return base.VisitMethodCall(m);
        }

        private Expression ProcessWithLimitation(Expression source, Expression value)
        {
            // The limit must be a constant in the tree. A captured variable would arrive as a
            // member access and fail this cast.
            int limit = Convert.ToInt32(((ConstantExpression)value).Value);
            QueryExpression query = (QueryExpression)source.Accept(this);
            if (query.Tree != null)
            {
                query.Tree.WithLimitation = limit;
            }
            return query;
        }

        /// <summary>
        /// Rebuilds the Contains call with the original first argument and only the second argument
        /// translated, so the element expression is rewritten into columns while the collection
        /// stays as given.
        /// </summary>
        private Expression ProcessContains(MethodCallExpression m)
        {
            var source = m.Arguments[0];
            var filter = m.Arguments[1].Accept(this);
            return Expression.Call(m.Method, source, filter);
        }

        private Expression ProcessWithNoLock(Expression source)
        {
            QueryExpression query = (QueryExpression)source.Accept(this);
            // When the source already contains a join whose inner side is a plain table source,
            // the hint goes on that joined table. Otherwise it goes on the FROM table, and only if
            // FROM is a SourceClause.
            if (query.Tree.Join != null && query.Tree.Join.Join is SourceClause)
            {
                ((SourceClause)query.Tree.Join.Join).WithNoLock = true;
            }
            else
            {
                SourceClause from = query.Tree.From as SourceClause;
                if (from != null)
                {
                    from.WithNoLock = true;
                }
            }
            return query;
        }

        /// <summary>
        /// Only marks the source tree. ProcessJoin later reads this flag on its inner side to
        /// choose a LEFT JOIN instead of an INNER JOIN.
        /// </summary>
        private Expression ProcessAsLeftJoin(Expression source)
        {
            QueryExpression query = (QueryExpression)source.Accept(this);
            if (query.Tree != null)
            {
                query.Tree.AsLeftJoin = true;
            }
            return query;
        }

        private Expression ProcessTake(Expression source, Expression takeValue)
        {
            int take = Convert.ToInt32(((ConstantExpression)takeValue).Value);
            QueryExpression query = (QueryExpression)source.Accept(this);

            // If Skip has already set a row range, Take narrows its end instead of setting TOP.
            // For example, Skip(10).Take(5) gives From = 11 and To = 11 + (5 - 1) = 15.
            if (query.Tree.WithRows != null)
            {
                query.Tree.WithRows.To = query.Tree.WithRows.From + (take - 1);
            }
            else
            {
                // Without a preceding Skip, Take becomes a plain TOP n on the source select.
                query.Tree.Top = take;
            }

            return query;
        }

        private Expression ProcessSkip(Expression source, Expression skipValue)
        {
            // Row numbers are one-based here, so Skip(10) starts at row 11. The upper bound stays
            // open at int.MaxValue until a following Take narrows it.
            int skip = Convert.ToInt32(((ConstantExpression)skipValue).Value);
            return CreatePagedQuery(source, skip + 1, int.MaxValue);
        }

        /// <summary>
        /// Maps the selector parameter to the source projection and checks the body for calls the
        /// SELECT list cannot express. It then visits the body so member accesses become columns,
        /// and wraps the projected columns in a new select over the source tree with a new alias.
        /// </summary>
        private Expression ProcessSelect(Type resultType, Expression source, LambdaExpression selector)
        {
            QueryExpression projection = (QueryExpression)source.Accept(this);
            // Must happen before the body is visited, or VisitParameter would leave the selector
            // parameter unresolved.
            map[selector.Parameters[0]] = projection.Tree.Projection;

            CheckUnsupportedCallsInSelect(selector);
            Expression expr = selector.Body.Accept(this);
            string alias = GetNextAlias();
            // The projector lifts column references out of the rewritten body under the new alias,
            // with the source alias given as the one they currently belong to.
            ProjectedColumns pc = ProjectColumns(expr, alias, projection.Tree.Alias);
            return new QueryExpression(new SelectClause
            {
                Projection = pc.Projector,
                ResultType = resultType,
                Alias = alias,
                From = projection.Tree,
                Columns = pc.Columns
            });
        }

        private void CheckUnsupportedCallsInSelect(LambdaExpression selector)
        {
            selector.Body.Accept(_selectSupportedFunctionsVisitor);
        }

        /// <summary>
        /// Maps both lambdas to the source projection, then visits the grouping body and the
        /// optional aggregate body. The aggregate result goes through AggregateTransformer, and the
        /// select takes the aggregate as its projection when one is given, or the source projection
        /// otherwise.
        /// </summary>
        private Expression ProcessGroupingBy(Type resultType, Expression source, LambdaExpression groupBy, LambdaExpression aggrBy)
        {
            QueryExpression projection = (QueryExpression)source.Accept(this);

            map[groupBy.Parameters[0]] = projection.Tree.Projection;
            if (aggrBy != null)
            {
                map[aggrBy.Parameters[0]] = projection.Tree.Projection;
            }

            Expression groupByExpr = groupBy.Body.Accept(this);

            Expression exprToVisit = null;
            if (aggrBy != null) {
                exprToVisit = aggrBy.Body.Accept(this);
            }

            // AggregateTransformer rewrites the visited aggregate expression before its columns
            // are projected.
            exprToVisit = exprToVisit.Accept(new AggregateTransformer());

            string alias = GetNextAlias();
            ProjectedColumns pc = ProjectColumns(aggrBy == null ? projection.Tree.Projection : exprToVisit, alias, projection.Tree.Alias);

            return new QueryExpression(new SelectClause
            {
                Projection = pc.Projector,
                ResultType = resultType,
                Alias = alias,
                Columns = pc.Columns,
                From = projection.Tree,
                GroupBy = CreateGroupBy(groupByExpr as NewArrayExpression)
            });
        }

        /// <summary>
        /// Turns each element of the array into one GROUP BY item, in array order. It returns null,
        /// not an empty collection, when the array is missing or has no elements.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<GroupByClause> CreateGroupBy(NewArrayExpression groupByExpr)
        {
            if (groupByExpr != null && groupByExpr.Expressions.Count > 0)
            {
                List<GroupByClause> _expressions = new List<GroupByClause>();
                foreach (Expression expr in groupByExpr.Expressions)
                {
                    _expressions.Add(new GroupByClause(expr));
                }
                return _expressions.AsReadOnly();
            }

            return null;
        }


        /// <summary>
        /// With a predicate, the source is first filtered through ProcessWhere. First and
        /// FirstOrDefault both become Take(1), meaning TOP 1, or a one-row range if Skip came
        /// before.
        /// </summary>
        private Expression ProcessFirstOrDefault(Type resultType, Expression source, LambdaExpression predicate)
        {
            QueryExpression projection = null;
            if (predicate != null)
            {
                // The filtered set is typed as QuerySet of the element type, since the operator's
                // own result type is the single element.
                var sourceResultType = typeof(QuerySet<>).MakeGenericType(resultType);
                projection = (QueryExpression)ProcessWhere(sourceResultType, source, predicate);
            }
            return (QueryExpression)ProcessTake(projection ?? source, Expression.Constant(1));
        }

        private Expression ProcessElementAtOrDefault(Expression source, Expression indexValue)
        {
            // Converts the zero-based LINQ index to the one-based row range. ElementAt(3) gives
            // index 4, so the range is From = 4 and To = 4. Like Skip, it needs an ordered source.
            int index = Convert.ToInt32(((ConstantExpression)indexValue).Value) + 1;
            return CreatePagedQuery(source, index, index);
        }

        /// <summary>
        /// Filters through ProcessWhere when a predicate is given and then marks the resulting
        /// select with the Any flag instead of wrapping it in a new one.
        /// </summary>
        private Expression ProcessAny(Type resultType, Expression source, LambdaExpression predicate)
        {
            QueryExpression projection = null;
            if (predicate != null)
            {
                var sourceResultType = typeof(QuerySet<>).MakeGenericType(resultType);
                projection = (QueryExpression)ProcessWhere(sourceResultType, source, predicate);
            }
            QueryExpression query = projection ?? (QueryExpression)source.Accept(this);
            query.Tree.Any = true;
            return query;
        }

        /// <summary>
        /// Optionally filters through ProcessWhere, then wraps the result in an outer select
        /// flagged as Count, re-projecting the inner projection under a new alias.
        /// </summary>
        private Expression ProcessCount(Type resultType, Expression source, LambdaExpression predicate)
        {
            QueryExpression projection = null;
            if (predicate != null)
            {
                var sourceResultType = typeof(QuerySet<>).MakeGenericType(resultType);
                projection = (QueryExpression)ProcessWhere(sourceResultType, source, predicate);
            }

            QueryExpression expression = (QueryExpression)(projection ?? source).Accept(this);
            string alias = GetNextAlias();
            ProjectedColumns pc = ProjectColumns(expression.Tree.Projection, alias, expression.Tree.Alias);

            return new QueryExpression(new SelectClause()
            {
                Count = true,
                Projection = pc.Projector,
                ResultType = resultType,
                Alias = alias,
                Columns = pc.Columns,
                From = expression.Tree
            });
        }

        /// <summary>
        /// Wraps the source in an outer select flagged Distinct over the same projection. The
        /// optional lambda argument is passed in but not used here.
        /// </summary>
        private Expression ProcessDistinct(Type resultType, Expression source, LambdaExpression predicate)
        {
            QueryExpression projection = (QueryExpression)source.Accept(this);
            string alias = GetNextAlias();
            ProjectedColumns pc = ProjectColumns(projection.Tree.Projection, alias, projection.Tree.Alias);

            return new QueryExpression(new SelectClause
            {
                Distinct = true,
                Projection = pc.Projector,
                ResultType = resultType,
                Alias = alias,
                Columns = pc.Columns,
                From = projection.Tree
            });
        }

        private Expression ProcessWhere(Type resultType, Expression source, LambdaExpression predicate)
        {
            //Sets the map of parameter to its table projection.
            //For example if we had from c in Customers where c.Country == "USA" select c
            //The parameter c maps to the projection of the Customers table.
            //Later we would return this Query expression for the Customers table which has the 
            // columns that needs to be selected in the sql query.

            QueryExpression projection = (QueryExpression)source.Accept(this);
            // Overwriting any earlier entry lets the same parameter object be reused by several
            // lambdas in one query.
            map[predicate.Parameters[0]] = projection.Tree.Projection;

            //After we've visited the projection creating the necessary mapping.
            // Visit the predicate and that would take care of changing the body and returning
            // the current expression tree including the filtering criteria...
            Expression expression = predicate.Body.Accept(this);

            //Once we have the updated expression we would then create the projection.
            string alias = GetNextAlias();
            // The WHERE clause does not change the shape, so the source projection is re-projected
            // under the new alias.
            ProjectedColumns pc = ProjectColumns(projection.Tree.Projection, alias, projection.Tree.Alias);

            //Then we build a select expression using the projection and the where criteria.
            return new QueryExpression(new SelectClause
            {
                Projection = pc.Projector,
                ResultType = resultType,
                Alias = alias,
                Columns = pc.Columns,
                From = projection.Tree,
                Where = new WhereClause
                {
                    Condition = expression
                },
            });
        }

        /// <summary>
        /// Visits both sources and translates both key selectors against their own projections. The
        /// result selector is translated with its two parameters mapped to the outer and inner
        /// projections, and the output is one select whose join condition is the equality of the
        /// two keys.
        /// </summary>
        private Expression ProcessJoin(Type resultType, Expression outerSource, Expression innerSource, LambdaExpression outerKey, LambdaExpression innerKey, LambdaExpression selector)
        {
            //This sets the mapping for outer query that containsis aliased to
            // a query expression object.
            QueryExpression outerProjection = (QueryExpression)outerSource.Accept(this);
            // The inner source must be visited before its AsLeftJoin flag is read below, because
            // that flag is set while visiting.
            QueryExpression innerProjection = (QueryExpression)innerSource.Accept(this);

            map[outerKey.Parameters[0]] = outerProjection.Tree.Projection;

            //This will rename the column names.
            Expression outerKeyExpr = outerKey.Body.Accept(this);

            //Sets the inner projection mapping.
            map[innerKey.Parameters[0]] = innerProjection.Tree.Projection;

            // The key expressions must be translatable to columns of one side each so that the
            // equality below compares columns across the join.
            Expression innerKeyExpr = innerKey.Body.Accept(this);

            //Sets the parameter of the selector to the projection of the outer expression.
            map[selector.Parameters[0]] = outerProjection.Tree.Projection;
            //Sets the parameter of the selector to the projection of the inner expression.
            map[selector.Parameters[1]] = innerProjection.Tree.Projection;

            //Visit the body of the result selector.
            Expression resultExpr = selector.Body.Accept(this);
            string alias = GetNextAlias();
            // Both source aliases are passed, since the result selector may refer to columns from
            // either side of the join.
            ProjectedColumns pc = ProjectColumns(resultExpr, alias, outerProjection.Tree.Alias, innerProjection.Tree.Alias);

            JoinType jointType = JoinType.InnerJoin;

            // AsLeftJoin applied to the inner sequence turns the join into a left join. It has no
            // effect when applied only to the outer source.
            if (innerProjection.Tree.AsLeftJoin)
            {
                jointType = JoinType.LeftJoin;
            }

            return new QueryExpression(new SelectClause
            {
                Projection = pc.Projector,
                ResultType = resultType,
                Alias = alias,
                From = outerProjection.Tree,
                Join = new JoinClause
                {
                    Alias = alias,
                    ResultType = resultType,
                    Kind = jointType,
                    Join = innerProjection.Tree,
                    Condition = Expression.Equal(outerKeyExpr, innerKeyExpr)
                },
                Columns = pc.Columns
            });
        }

        /// <summary>
        /// Supports only a collection selector whose body is a table root or a WithNoLock call on
        /// one. That is translated as a CROSS JOIN without a condition, not as a correlated
        /// subquery.
        /// </summary>
        protected virtual Expression ProcessSelectMany(Type resultType, Expression source, LambdaExpression collectionSelector, LambdaExpression resultSelector)
        {
            if (!(IsTable(collectionSelector.Body) || IsWithNoLockCall(collectionSelector.Body)))
            {
                throw new NotSupportedException("This kind of SelectMany method's call is not supported");
            }

            QueryExpression sourceProj = (QueryExpression)source.Accept(this);

            // Mapped so that a WithNoLock call in the selector body can resolve any reference to
            // the outer parameter, even though the table itself does not depend on it.
            map[collectionSelector.Parameters[0]] = sourceProj.Tree.Projection;

            QueryExpression collectionProj = (QueryExpression)collectionSelector.Body.Accept(this);
            string alias = GetNextAlias();

            ProjectedColumns pc;

            // Without a result selector, each output row is the collection-side entity, so the
            // collection projection is reused.
            if (resultSelector == null)
            {
                pc = ProjectColumns(collectionProj.Tree.Projection, alias, sourceProj.Tree.Alias, collectionProj.Tree.Alias);

            }
            else
            {
                map[resultSelector.Parameters[0]] = sourceProj.Tree.Projection;
                map[resultSelector.Parameters[1]] = collectionProj.Tree.Projection;
                Expression resultExpr = resultSelector.Body.Accept(this);

                pc = ProjectColumns(resultExpr, alias, sourceProj.Tree.Alias, collectionProj.Tree.Alias);
            }

            return new QueryExpression(new SelectClause
            {
                Projection = pc.Projector,
                ResultType = resultType,
                Alias = alias,
                Columns = pc.Columns,
                From = sourceProj.Tree,
                Join = new JoinClause
                {
                    ResultType = resultType,
                    Alias = alias,
                    Kind = JoinType.CrossJoin,
                    Join = collectionProj.Tree,
                    Condition = null,
                }
            });
        }

        /// <summary>
        /// Restores the collected ThenBy keys after the primary key. Because ThenBy calls are
        /// visited outermost first, OrderBy(a).ThenBy(b).ThenBy(c) stores [c, b], and the reverse
        /// loop yields a, b, c.
        /// </summary>
        protected virtual Expression ProcessOrderBy(Type resultType, Expression source, LambdaExpression orderSelector, OrderType orderType)
        {
            var tmpThenBys = thenBys;
            // Cleared before the source is visited, so an OrderBy nested deeper in the source
            // cannot pick up keys that belong to this one.
            thenBys = null;
            QueryExpression projection = (QueryExpression)source.Accept(this);
            map[orderSelector.Parameters[0]] = projection.Tree.Projection;

            List<OrderByClause> orderBy = new List<OrderByClause>();

            orderBy.Add(new OrderByClause
            {
                OrderType = orderType,
                Expr = orderSelector.Body.Accept(this)
            });


            if (tmpThenBys != null)
            {
                // Each stored entry still holds the raw lambda. Its parameter is mapped to this
                // projection here, because the projection did not exist when ThenBy ran.
                for (int i = tmpThenBys.Count - 1; i >= 0; i--)
                {
                    OrderByClause tmpThenBy = tmpThenBys[i];

                    LambdaExpression tmpLambda = (LambdaExpression)tmpThenBy.Expr;
                    map[tmpLambda.Parameters[0]] = projection.Tree.Projection;

                    orderBy.Add(new OrderByClause
                    {
                        OrderType = tmpThenBy.OrderType,
                        Expr = tmpLambda.Body.Accept(this)
                    });
                }
            }

            string alias = GetNextAlias();
            ProjectedColumns pc = ProjectColumns(projection.Tree.Projection, alias, projection.Tree.Alias);

            //Set the flag to indicate that we have processed OrderBy logic.
            //Used to check against paging operator.
            isOrdered = true;

            return new QueryExpression(new SelectClause()
            {
                Columns = pc.Columns,
                ResultType = resultType,
                Alias = alias,
                Projection = pc.Projector,
                From = projection.Tree,
                OrderBy = orderBy.AsReadOnly()
            });
        }

        /// <summary>
        /// Does not build a clause itself. It records the lambda untranslated and visits the
        /// source, leaving translation to the OrderBy found underneath.
        /// </summary>
        protected virtual Expression ProcessThenBy(Expression source, LambdaExpression orderSelector, OrderType orderType)
        {
            if (thenBys == null)
            {
                thenBys = new List<OrderByClause>();
            }

            thenBys.Add(new OrderByClause()
            {
                OrderType = orderType,
                Expr = orderSelector
            });

            //Set the flag to indicate that we have processed OrderBy logic.
            //Used to check against paging operator.
            isOrdered = true;
            // The returned tree is the source's, so the ThenBy adds no select level of its own.
            return source.Accept(this);
        }

        /// <summary>
        /// Applies a one-based, inclusive row range to the visited source. ProcessTake can later
        /// narrow the range's end.
        /// </summary>
        private Expression CreatePagedQuery(Expression source, int fromRow, int toRow)
        {
            //The paging method would require us to set a limit on the number of rows
            //being returned from the table.
            //Set the pager limits and revisit the expression.

            QueryExpression projection = (QueryExpression)source.Accept(this);

            // Checked after visiting the source, because an OrderBy inside the source sets the
            // flag only while it is being visited.
            if (!isOrdered)
            {
                throw new InvalidOperationException("The method could be applied only on ordered query set.");
            }

            projection.Tree.WithRows = new WithRowsClause
            {
                From = fromRow,
                To = toRow
            };

            return projection;
        }

        //Checks if the given expression is a method call to WithNoLock
        private bool IsWithNoLockCall(Expression expression)
        {
            MethodCallExpression call = expression as MethodCallExpression;
            return call != null && call.Method.Name == "WithNoLock";
        }

        //Checks if the given expression is a table expression.
        // Example database.Customer..
        private bool IsTable(Expression expression)
        {
            ConstantExpression cexp = expression as ConstantExpression;

            if (cexp != null)
            {
                return IsTable(cexp.Value);
            }
            return false;
        }

        private bool IsTable(object value)
        {
            IQueryable query = value as IQueryable;

            // Only a root query set, whose expression is a constant, counts as a table. A composed
            // query has a method-call expression and does not qualify.
            return query != null && query.Expression.NodeType == ExpressionType.Constant;
        }

        /// <summary>
        /// The EntityAttribute name takes precedence. Without the attribute, the CLR type name is
        /// used as the entity name.
        /// </summary>
        private string GetTableName(object table)
        {
            Type type = ((IQueryable)table).ElementType;
            EntityAttribute attribute = (EntityAttribute)Attribute.GetCustomAttribute(type, typeof(EntityAttribute));

            if (attribute != null)
            {
                return attribute.EntityName;
            }

            return type.Name;
        }

        /// <summary>
        /// Builds the projector and column list for one entity type. Properties marked Ignore are
        /// skipped. A navigation property is expanded recursively only when its type is in the
        /// provider's LoadedProperties and its name is not already on the dotted path. Collection
        /// navigation properties are skipped, and every other property becomes a column. The column
        /// count and name set are shared across the recursion so that ordinals and aliases stay
        /// unique per table.
        /// </summary>
        private PropertyInformation GetMappedMembers(string navigationProperty, string tableAlias, string selectAlias, Type rowType, ref int ColumnCount, HashSet<string> columnNames)
        {
            PropertyInformation information = new PropertyInformation();
            List<MemberBinding> memberBindings = new List<MemberBinding>();
            foreach (MemberInfo memberInfo in rowType.GetProperties().Cast<MemberInfo>())
            {
                PropertyInfo propertyInfo = (PropertyInfo)memberInfo;
                string propertyName = memberInfo.Name;
                PropertyAttribute attribute = (PropertyAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(PropertyAttribute));

                if (attribute != null && attribute.Ignore)
                {
                    continue;
                }

                if (attribute != null && !string.IsNullOrEmpty(attribute.PropertyName))
                {
                    propertyName = attribute.PropertyName;
                }

                if (attribute != null && attribute.NavigationProperty)
                {
                    if (queryProvider.LoadedProperties.Contains(propertyInfo.PropertyType))
                    {
                        // Stops cycles. For example, with path "Order.Customer.", another "Order"
                        // property is not expanded again.
                        if (!IsNavPropertyAlreadyPresentInPath(navigationProperty, propertyName))
                        {
                            // The nested call extends the path with the property name and a
                            // trailing dot, so its columns carry NavigationPath values like
                            // "Order.".
                            PropertyInformation propertyValue = GetMappedMembers(navigationProperty + propertyName + ".", tableAlias, selectAlias, propertyInfo.PropertyType, ref ColumnCount, columnNames);
                            information.Columns.AddRange(propertyValue.Columns);
                            memberBindings.Add(Expression.Bind(memberInfo, propertyValue.Projector));
                        }
                    }
                }
                else if (attribute == null || !attribute.NavigationPropertyCollection)
                {
                    //Used to keep track of duplicate columns
                    int duplicateCounter = 1;
                    string columnAlias = propertyName;
                    // The name set ignores case. If "Name" and then "name" appear, the second gets
                    // the alias "name1", and a third occurrence gets "name2".
                    while (columnNames.Contains(columnAlias))
                    {
                        columnAlias = propertyName + (duplicateCounter++);
                    }
                    // A null alias means the column keeps its own name in the output.
                    if (propertyName == columnAlias)
                    {
                        columnAlias = null;
                    }

                    // The projector binding refers to the outer select alias, while the column
                    // clause below refers to the table alias. Both carry the same ordinal, which
                    // is incremented only once, in the column clause.
                    memberBindings.Add(Expression.Bind(memberInfo, new ColumnExpression(propertyInfo.PropertyType, selectAlias, columnAlias, propertyName, ColumnCount) { NavigationPath = navigationProperty, }));
                    information.Columns.Add(new ColumnsClause(propertyName, new ColumnExpression(propertyInfo.PropertyType, tableAlias, columnAlias, propertyName, ColumnCount++)
                    {
                        NavigationPath = navigationProperty,
                    }));
                    columnNames.Add(columnAlias ?? propertyName);
                }
            }

            // Nested navigation objects are bound through their own MemberInit, so the projector
            // mirrors the entity graph.
            information.Projector = Expression.MemberInit(Expression.New(rowType), memberBindings);
            return information;
        }

        /// <summary>
        /// Compares against whole path segments, so a name must equal one segment exactly, with the
        /// case ignored by Contains' default comparer not applied here, meaning the comparison is
        /// case-sensitive.
        /// </summary>
        private bool IsNavPropertyAlreadyPresentInPath(string navigationProperty, string p)
        {
            return navigationProperty.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).Contains(p);
        }

        /// <summary>
        /// Uses two aliases, the first for the table source and the second for the select over it.
        /// For a fresh analyzer these are "t0" and "t1".
        /// </summary>
        private QueryExpression CreateTableProjection(object value)
        {
            IQueryable table = (IQueryable)value;
            string alias = GetNextAlias();
            string selectAlias = GetNextAlias();

            int columnCount = 0;
            // Case-insensitive, so column aliases differing only by case are treated as
            // duplicates.
            HashSet<string> columnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            PropertyInformation info = GetMappedMembers(string.Empty, alias, selectAlias, table.ElementType, ref columnCount, columnNames);
            var resultType = typeof(IEnumerable<>).MakeGenericType(table.ElementType);


            return new QueryExpression(new SelectClause
            {
                ResultType = resultType,
                Projection = info.Projector,
                From = new SourceClause
                {
                    ResultType = resultType,
                    EntityType = GetTableName(table),
                    Alias = alias
                },
                Columns = new List<ColumnsClause>(info.Columns).AsReadOnly(),
                Alias = selectAlias
            });
        }

        protected override Expression VisitConstant(ConstantExpression c)
        {
            // Root query sets are replaced by a table projection. Any other constant, such as a
            // literal in a predicate, is left unchanged.
            if (IsTable(c.Value))
            {
                return CreateTableProjection(c.Value);
            }
            return c;
        }

        protected override Expression VisitParameter(ParameterExpression p)
        {
            Expression expr;

            // Parameters not in the map stay as they are, for example a parameter of a lambda that
            // is not translated here.
            if (map.TryGetValue(p, out expr))
            {
                return expr;
            }

            return p;
        }

        /// <summary>
        /// Resolves a member access against the rewritten source. On an entity MemberInit it
        /// returns the bound column expression. On a NewExpression, such as an anonymous type from
        /// an earlier Select, it returns the matching constructor argument. Otherwise it rebuilds
        /// the access on the new source.
        /// </summary>
        protected override Expression VisitMember(MemberExpression m)
        {
            // Static members have no instance expression and are left as they are.
            if (m.Expression == null)
            {
                return m;
            }

            Expression source = m.Expression.Accept(this);

            MemberInitExpression memberInit = null;
            NewExpression newExpression = null;

            switch (source.NodeType)
            {
                case ExpressionType.MemberInit:
                    memberInit = (MemberInitExpression)source;

                    for (int i = 0, n = memberInit.Bindings.Count; i < n; i++)
                    {
                        MemberAssignment assignment = memberInit.Bindings[i] as MemberAssignment;
                        if (assignment != null && MembersMatch(assignment.Member, m.Member))
                            return assignment.Expression;

                    }
                    break;

                case ExpressionType.New:
                    newExpression = (NewExpression)source;

                    for (int i = 0, n = newExpression.Members.Count; i < n; i++)
                    {
                        if (MembersMatch(newExpression.Members[i], m.Member))
                            return newExpression.Arguments[i];
                    }
                    break;
            }

            // If the source did not change, the original node is kept instead of building an equal
            // copy.
            if (source == m.Expression)
            {
                return m;
            }

            return MakeMemberAccess(source, m.Member);
        }

        /// <summary>
        /// Needed because constructor member lists of anonymous types may hold the property getter
        /// methods rather than the properties, so a getter and its property count as the same
        /// member.
        /// </summary>
        private bool MembersMatch(MemberInfo a, MemberInfo b)
        {
            if (a == b)
                return true;

            // Accepts distinct MemberInfo objects that name the same member of the same type.
            if (a.DeclaringType == b.DeclaringType && a.Name == b.Name)
                return true;

            if (a is MethodInfo && b is PropertyInfo)
                return a == (MemberInfo)((PropertyInfo)b).GetGetMethod();

            else if (a is PropertyInfo && b is MethodInfo)
                return (MemberInfo)((PropertyInfo)a).GetGetMethod() == b;

            return false;
        }

        private Expression MakeMemberAccess(Expression source, MemberInfo mi)
        {
            FieldInfo fi = mi as FieldInfo;

            if (fi != null)
            {
                return Expression.Field(source, fi);
            }

            // Any member that is not a field is assumed to be a property here.
            PropertyInfo pi = (PropertyInfo)mi;

            return Expression.Property(source, pi);
        }
    }
}
