/*
 * Walks a SWQL syntax tree depth-first and does nothing else, so a subclass can override only the
 * node kinds it needs and keep the walk for the rest. Each child is dispatched through its own
 * Accept method with InnerVisitor, not with this. When a wrapping visitor is passed in, the walk
 * of every nested node therefore goes back through that wrapper and its overrides. With the
 * parameterless constructor the visitor dispatches to itself. Leaf kinds such as constants,
 * entities, parameters, TOP and most WITH clauses have empty bodies, so the walk stops at them.
 */
using System;

namespace ValteMex.Data.SWQL.AST
{
	internal class DefaultSwqlExpressionVisitor : SwqlExpressionVisitor
	{
		/// <summary>
		/// Target of every child Accept call; it is set only in a constructor, and neither
		/// constructor leaves it null.
		/// </summary>
		protected ISwqlExpressionVisitor InnerVisitor { get; }

		public DefaultSwqlExpressionVisitor()
		{
			// Dispatching to itself turns the class into a plain recursive walker: each child's
			// Accept calls back into these overrides or a subclass's.
			InnerVisitor = this;
		}

		public DefaultSwqlExpressionVisitor(ISwqlExpressionVisitor innerVisitor)
		{
			// A null wrapper is rejected here, because every later Accept call would otherwise be
			// handed a null visitor.
			InnerVisitor = innerVisitor ?? throw new ArgumentNullException(nameof(innerVisitor));
		}

		internal override void Visit(QueryExpr query)
		{
			// Every select statement of the query is visited in list order, and an empty list
			// visits nothing.
			foreach (var selectStatement in query.SelectStatements)
			{
				selectStatement.Accept(InnerVisitor);
			}
		}

		internal override void Visit(SelectStatement statement)
		{
			// The visiting order is FROM, SELECT, WHERE, ORDER BY, GROUP BY, RETURN, unions and
			// then WITH clauses, so an order-dependent visitor always sees the sources before the
			// columns.
			statement.FromClause.Accept(InnerVisitor);
			statement.SelectClause.Accept(InnerVisitor);
			// WHERE, ORDER BY and RETURN may be null, and they are skipped when they are.
			statement.WhereClause?.Accept(InnerVisitor);
			statement.OrderBy?.Accept(InnerVisitor);
			// GROUP BY is walked only when it is present and IsDefined is true, so an undefined
			// one and its HAVING are not visited.
			if (statement.GroupBy != null && statement.GroupBy.IsDefined)
			{
				statement.GroupBy.Accept(InnerVisitor);
			}
			statement.Return?.Accept(InnerVisitor);
			// Unions and WITH clauses are optional collections, and null means there are none.
			if (statement.Unions != null)
			{
				foreach (var unionClause in statement.Unions)
				{
					unionClause.Accept(InnerVisitor);
				}
			}
			if (statement.Withs != null)
			{
				foreach (var withClause in statement.Withs)
				{
					withClause.Accept(InnerVisitor);
				}
			}
		}

		internal override void Visit(SelectClause select)
		{
			// TOP is walked only when TopDefined is true, and it is visited before the columns.
			if (select.TopDefined)
			{
				select.Top.Accept(InnerVisitor);
			}
			foreach (var columnExpression in select.Columns)
			{
				columnExpression.Accept(InnerVisitor);
			}
		}

		internal override void Visit(FromClause from)
		{
			// Plain sources are visited first and joins second, each in list order.
			foreach (var expression in from.Sources)
			{
				expression.Accept(InnerVisitor);
			}
			foreach (var join in from.Joins)
			{
				join.Accept(InnerVisitor);
			}
		}

		internal override void Visit(WhereClause where)
		{
			where.Expression?.Accept(InnerVisitor);
		}

		internal override void Visit(OrderByClause orderBy)
		{
			foreach (var orderByColumn in orderBy.Columns)
			{
				orderByColumn.Accept(InnerVisitor);
			}
			// The row window comes after the sort columns and may be null.
			orderBy.RowWindow?.Accept(InnerVisitor);
		}

		internal override void Visit(GroupByClause groupByClause)
		{
			foreach (var groupingSet in groupByClause.GroupingSets)
			{
				groupingSet.Accept(InnerVisitor);
			}
			// HAVING is passed on without a check because the HavingExpression overload below
			// tests IsDefined itself.
			groupByClause.Having.Accept(InnerVisitor);
		}

		internal override void Visit(GroupingSet groupingSet)
		{
			foreach (var expression in groupingSet.Expressions)
			{
				expression.Accept(InnerVisitor);
			}
		}

		internal override void Visit(ColumnExpression column)
		{
			column.Expression.Accept(InnerVisitor);
		}

		internal override void Visit(OrderByColumn sortColumn)
		{
			sortColumn.Expression.Accept(InnerVisitor);
		}

		internal override void Visit(UnaryExpression unary)
		{
			unary.Expression.Accept(InnerVisitor);
		}

		internal override void Visit(BinaryExpression binary)
		{
			binary.Left.Accept(InnerVisitor);
			binary.Right.Accept(InnerVisitor);
		}

		/// <summary>
		/// This overload for the base SwqlExpression type has no children to walk.
		/// </summary>
		internal override void Visit(SwqlExpression inExp)
		{
		}

		internal override void Visit(FunctionCallExpression function)
		{
			foreach (var swqlExpression in function.Parameters)
			{
				swqlExpression.Accept(InnerVisitor);
			}
		}

		internal override void Visit(SourceExpression source)
		{
			// Arguments may be null when the source takes none, and they are visited before the
			// source's own expression.
			if (source.Arguments != null)
			{
				foreach (var parameterValueExpression in source.Arguments)
				{
					parameterValueExpression.Accept(InnerVisitor);
				}
			}
			source.Expression.Accept(InnerVisitor);
		}

		internal override void Visit(ConstantExpression literal)
		{
		}

		internal override void Visit(EntityExpression entityExpression)
		{
		}

		internal override void Visit(XmlReturnClause xmlReturn)
		{
		}

		internal override void Visit(AggregateExpression aggregateExpression)
		{
			// The aggregate's arguments are held as one node and are visited as one.
			aggregateExpression.Arguments.Accept(InnerVisitor);
		}

		internal override void Visit(JoinClause joinClause)
		{
			joinClause.Source.Accept(InnerVisitor);
			// The join's source is visited before its ON fragment.
			joinClause.OnFragment.Accept(InnerVisitor);
		}

		internal override void Visit(UnionClause unionClause)
		{
			unionClause.Select.Accept(InnerVisitor);
		}

		internal override void Visit(TopExpression topExpression)
		{
		}

		internal override void Visit(HavingExpression havingExpression)
		{
			// An undefined HAVING has nothing to walk, so its Expression is not touched.
			if (havingExpression.IsDefined)
			{
				havingExpression.Expression.Accept(InnerVisitor);
			}
		}

		internal override void Visit(ExpressionListExpression expressionList)
		{
			foreach (var expression in expressionList.Expressions)
			{
				expression.Accept(InnerVisitor);
			}
		}

		internal override void Visit(WithLimitationClause withLimitationClause)
		{
		}

		internal override void Visit(WithGranularityClause withGranularityClause)
		{
		}

		internal override void Visit(WithQueryPlanClause withQueryPlanClause)
		{
		}

		internal override void Visit(WithRowWindowClause withRowWindowClause)
		{
			// The lower bound, FromRowNumber, is visited before the upper bound, ToRowNumber.
			withRowWindowClause.FromRowNumber.Accept(InnerVisitor);
			withRowWindowClause.ToRowNumber.Accept(InnerVisitor);
		}

		internal override void Visit(WithNoLockClause withNoLockClause)
		{
		}

        internal override void Visit(WithPragmaClause withPragmaClause) {
        }

		internal override void Visit(ParameterExpression parameter)
		{
		}

		internal override void Visit(ParameterValueExpression parameterValue)
		{
		}

		internal override void Visit(SimpleCaseExpression simpleCaseExpression)
		{
			// The input expression comes first, then each WHEN clause in order, then the optional
			// ELSE.
			simpleCaseExpression.InputExpression.Accept(InnerVisitor);
			foreach (var whenClause in simpleCaseExpression.WhenClauses)
			{
				whenClause.Accept(InnerVisitor);
			}
			simpleCaseExpression.ElseExpression?.Accept(InnerVisitor);
		}

		internal override void Visit(SearchedCaseExpression searchedCaseExpression)
		{
			foreach (var whenClause in searchedCaseExpression.WhenClauses)
			{
				whenClause.Accept(InnerVisitor);
			}
			searchedCaseExpression.ElseExpression?.Accept(InnerVisitor);
		}

		internal override void Visit(WhenClause whenClause)
		{
			// The condition is visited before the result.
			whenClause.WhenExpression.Accept(InnerVisitor);
			whenClause.ResultExpression.Accept(InnerVisitor);
		}
	}
}
