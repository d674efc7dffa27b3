/*
 * Pushes orderings up a select tree in a single visit. Nested selects are finished first through
 * the base traversal, which leaves their rewritten orderings in a list shared across calls. Each
 * outer select then puts its own ORDER BY in front and translates the list to its alias with
 * RewriteOrderings, using AliasVisitor for the aliases in its FROM.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;
namespace ValteMex.InformationService.Linq.Optimalizations;

/// <summary>
/// Moves orderings from nested selects to the outermost select. Inner selects end with no ORDER BY,
/// except one with TOP or a row window, which also keeps its own.
/// At each level the pending orderings are rewritten to point at that level's alias, and columns
/// are added when an ordered value is not projected.
/// </summary>
internal class OrderByReordering : SwqlTreeVisitor
{
	/// <summary>
	/// Set only while the outermost select is about to be visited; VisitSelect clears it for the
	/// children and restores it in finally.
	/// </summary>
	private bool isThisTopSelect;

	/// <summary>
	/// Pending orderings from visited levels, with each level's own orderings first; null when none
	/// are pending.
	/// </summary>
	private IEnumerable<OrderByClause> orderByClausesList;

	public OrderByReordering()
	{
		isThisTopSelect = true;
	}

	public override Clause VisitSelect(SelectClause selectNode)
	{
		bool isTopSelect = isThisTopSelect;
		try
		{
			isThisTopSelect = false;
			SelectClause selectClause = (SelectClause)base.VisitSelect(selectNode);
			if (selectClause.OrderBy != null && selectClause.OrderBy.Count > 0)
			{
				// With pending [b] from an inner select and its own [a], the list becomes [a, b],
				// so the outer key sorts first and the inner one breaks ties.
				AddOrderingsToList(selectClause.OrderBy);
			}
			// Only the outermost select keeps an ORDER BY, and a select with its own TOP or row
			// window, whose rows depend on it.
			IEnumerable<OrderByClause> orderBy = (isTopSelect || selectClause.Top.HasValue || selectClause.WithRows != null ? orderByClausesList : null);
			ReadOnlyCollection<ColumnsClause> columns = selectClause.Columns;
			// At the top, or with nothing pending, the list is cleared, so a reused visitor starts
			// empty.
			if (orderByClausesList != null && !isTopSelect)
			{
				HashSet<string> existingAliases = new AliasVisitor().GetAll(selectClause.From);
				RewritedResults rewritedResults = RewriteOrderings(orderByClausesList, selectClause.Alias, existingAliases, selectClause.Columns);
				orderByClausesList = rewritedResults.Orderings;
				columns = rewritedResults.Columns;
			}
			else
			{
				orderByClausesList = null;
			}
			// Compared by reference: the select is rebuilt only when the ORDER BY or the column
			// list instance changed.
			if (orderBy != selectClause.OrderBy || columns != selectClause.Columns)
			{
				selectClause = new SelectClause
				{
					Type = selectClause.Type,
					Alias = selectClause.Alias,
					Columns = columns,
					From = selectClause.From,
					Where = selectClause.Where,
					Join = selectClause.Join,
					GroupBy = selectClause.GroupBy,
					Projection = selectClause.Projection,
					ResultType = selectClause.ResultType,
					Distinct = selectClause.Distinct,
					Top = selectClause.Top,
					WithRows = selectClause.WithRows,
					WithLimitation = selectClause.WithLimitation,
					Count = selectClause.Count,
					Any = selectClause.Any,
					AsLeftJoin = selectClause.AsLeftJoin,
					OrderBy = orderBy?.ToList().AsReadOnly()
				};
			}
			return selectClause;
		}
		finally
		{
			isThisTopSelect = isTopSelect;
		}
	}

	public override Clause VisitJoin(JoinClause join)
	{
		Clause expr = join.Join.Accept(this);
		IEnumerable<OrderByClause> newOrderings = orderByClausesList;
		AddOrderingsToList(newOrderings);
		// The condition goes through a plain SwqlTreeVisitor, so it gets the boolean rewrites
		// without touching this visitor's ordering state.
		Expression expression = new SwqlTreeVisitor().Visit(join.Condition);
		if (expr != join.Join || expression != join.Condition)
		{
			return new JoinClause
			{
				Type = join.Type,
				Join = expr,
				Condition = expression,
				ResultType = join.ResultType,
				Alias = join.Alias,
				Kind = join.Kind
			};
		}
		return join;
	}

	protected void AddOrderingsToList(IEnumerable<OrderByClause> newOrderings)
	{
		if (newOrderings != null)
		{
			// The first batch is kept by reference and may be a select's read-only OrderBy; a
			// later batch forces a copy into a List, so prepending never alters that collection.
			if (orderByClausesList == null)
			{
				orderByClausesList = newOrderings;
				return;
			}
			List<OrderByClause> list = orderByClausesList as List<OrderByClause>;
			if (list == null)
			{
				orderByClausesList = list = new List<OrderByClause>(orderByClausesList);
			}
			list.InsertRange(0, newOrderings);
		}
	}

	/// <summary>
	/// Keeps non-column orderings and orderings on columns whose table alias is in existingAliases,
	/// and drops the rest. Each kept ordering is pointed at a matching projected column, matched by
	/// expression identity or by table alias and name, or else at a column appended for it.
	/// </summary>
	protected RewritedResults RewriteOrderings(IEnumerable<OrderByClause> orderings, string alias, HashSet<string> existingAliases, IEnumerable<ColumnsClause> existingColumns)
	{
		List<ColumnsClause> newColumns = null;
		List<OrderByClause> rewrittenOrderings = new List<OrderByClause>();
		foreach (OrderByClause ordering in orderings)
		{
			Expression expression = ordering.Expr;
			ColumnExpression columnExpression = expression as ColumnExpression;
			if (columnExpression == null || (existingAliases != null && existingAliases.Contains(columnExpression.TableAlias)))
			{
				int columnIndex = 0;
				foreach (ColumnsClause existingColumn in existingColumns)
				{
					ColumnExpression existingColumnExpression = existingColumn.Expression as ColumnExpression;
					if (existingColumn.Expression == ordering.Expr || (columnExpression != null && existingColumnExpression != null && columnExpression.TableAlias == existingColumnExpression.TableAlias && columnExpression.Name == existingColumnExpression.Name))
					{
						expression = new ColumnExpression(ordering.Expr.Type, alias, columnExpression?.ColumnAlias ?? existingColumn.Name, existingColumn.Name, columnIndex)
						{
							NavigationPath = columnExpression?.NavigationPath
						};
						break;
					}
					columnIndex++;
				}
				if (expression == ordering.Expr)
				{
					// The columns are copied once and existingColumns then points at the copy, so
					// later orderings can match the appended column and the index counts it.
					if (newColumns == null)
					{
						newColumns = new List<ColumnsClause>(existingColumns);
						existingColumns = newColumns;
					}
					// Here columnIndex equals the column count: with columns [x, y], a computed
					// ordering becomes column c2 at index 2.
					string columnName = ((columnExpression != null) ? columnExpression.Name : ("c" + columnIndex));
					newColumns.Add(new ColumnsClause(columnName, ordering.Expr));
					expression = new ColumnExpression(expression.Type, alias, columnName, columnName, columnIndex)
					{
						NavigationPath = columnExpression?.NavigationPath
					};
				}
				rewrittenOrderings.Add(new OrderByClause
				{
					OrderType = ordering.OrderType,
					Expr = expression
				});
			}
		}
		return new RewritedResults(existingColumns, rewrittenOrderings);
	}
}
