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
	private bool isThisTopSelect;

	private IEnumerable<OrderByClause> orderByClausesList;

	public OrderByReordering()
	{
		isThisTopSelect = true;
	}

	public override Clause VisitSelect(SelectClause selectNode)
	{
		// This records whether the call is for the outermost select. The field is cleared before
		// children are visited so nested calls treat themselves as inner, and the finally block
		// restores it even if a visit throws.
		bool flag = isThisTopSelect;
		try
		{
			isThisTopSelect = false;
			SelectClause selectClause = (SelectClause)base.VisitSelect(selectNode);
			if (selectClause.OrderBy != null && selectClause.OrderBy.Count > 0)
			{
				// Child orderings are already pending. This select's own orderings go in front, so
				// they sort first and inner ones act as tie-breakers.
				AddOrderingsToList(selectClause.OrderBy);
			}
			bool flag2 = flag;
			// Only the outermost select keeps an ORDER BY, and a select with its own TOP or row
			// window, whose rows depend on it.
			IEnumerable<OrderByClause> orderBy = (flag2 || selectClause.Top.HasValue || selectClause.WithRows != null ? orderByClausesList : null);
			ReadOnlyCollection<ColumnsClause> columns = selectClause.Columns;
			if (orderByClausesList != null && !flag2)
			{
				HashSet<string> existingAliases = new AliasVisitor().GetAll(selectClause.From);
				RewritedResults rewritedResults = RewriteOrderings(orderByClausesList, selectClause.Alias, existingAliases, selectClause.Columns);
				orderByClausesList = rewritedResults.Orderings;
				columns = rewritedResults.Columns;
			}
			else
			{
				// At the top level the pending list is cleared so it does not carry into a later
				// visit.
				orderByClausesList = null;
			}
			// These are reference comparisons. A new node is built only when the orderings or
			// columns object changed.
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
			isThisTopSelect = flag;
		}
	}

	public override Clause VisitJoin(JoinClause join)
	{
		Clause expr = join.Join.Accept(this);
		IEnumerable<OrderByClause> newOrderings = orderByClausesList;
		AddOrderingsToList(newOrderings);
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

	/// <summary>
	/// Null input is ignored. The first list is adopted by reference, and later lists are copied
	/// once into a List and inserted in front. For example, pending [b] plus new [a] gives [a, b].
	/// </summary>
	protected void AddOrderingsToList(IEnumerable<OrderByClause> newOrderings)
	{
		if (newOrderings != null)
		{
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
	/// A column ordering whose table alias is not among this select's sources is dropped. A kept
	/// ordering is pointed at a matching projected column, or a new column is added for it.
	/// </summary>
	protected RewritedResults RewriteOrderings(IEnumerable<OrderByClause> orderings, string alias, HashSet<string> existingAliases, IEnumerable<ColumnsClause> existingColumns)
	{
		List<ColumnsClause> list = null;
		List<OrderByClause> list2 = new List<OrderByClause>();
		foreach (OrderByClause ordering in orderings)
		{
			Expression expression = ordering.Expr;
			ColumnExpression columnExpression = expression as ColumnExpression;
			if (columnExpression == null || (existingAliases != null && existingAliases.Contains(columnExpression.TableAlias)))
			{
				int num = 0;
				foreach (ColumnsClause existingColumn in existingColumns)
				{
					ColumnExpression columnExpression2 = existingColumn.Expression as ColumnExpression;
					if (existingColumn.Expression == ordering.Expr || (columnExpression != null && columnExpression2 != null && columnExpression.TableAlias == columnExpression2.TableAlias && columnExpression.Name == columnExpression2.Name))
					{
						expression = new ColumnExpression(ordering.Expr.Type, alias, columnExpression?.ColumnAlias ?? existingColumn.Name, existingColumn.Name, num)
						{
							NavigationPath = columnExpression?.NavigationPath
						};
						break;
					}
					num++;
				}
				if (expression == ordering.Expr)
				{
					if (list == null)
					{
						// The incoming columns are copied once, so the select's own collection is
						// never modified.
						list = new List<ColumnsClause>(existingColumns);
						existingColumns = list;
					}
					string text = ((columnExpression != null) ? columnExpression.Name : ("c" + num));
					list.Add(new ColumnsClause(text, ordering.Expr));
					expression = new ColumnExpression(expression.Type, alias, text, text, num)
					{
						NavigationPath = columnExpression?.NavigationPath
					};
				}
				list2.Add(new OrderByClause
				{
					OrderType = ordering.OrderType,
					Expr = expression
				});
			}
		}
		return new RewritedResults(existingColumns, list2);
	}
}
