/*
 * Trims the select lists in a query tree down to the columns something actually refers to. Every
 * column reference visited is recorded under its table alias in allColumnsUsed, and a select whose
 * alias has recorded names keeps only the columns that match. Order matters: VisitQuery visits the
 * projection before the select tree, and within a select the kept columns, order by, group by,
 * join and where are all visited before from, so their references are known before inner selects
 * are pruned. Nodes are rebuilt only when something changed; otherwise the original instances are
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Optimalizations
{
    /// <summary>
    /// Remove any column from select clause that is not used
    /// </summary>
    internal class UnusedColumnRemover : SwqlTreeVisitor
    {
        /// <summary>
        /// Maps each table alias to the column names referenced under it; the map lives as long as
        /// the visitor, so names gathered anywhere in the tree apply to every later select with
        /// that alias.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        private Dictionary<string, System.Collections.Generic.HashSet<string>> allColumnsUsed;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnusedColumnRemover"/> class.
        /// </summary>
        public UnusedColumnRemover()
        {
            allColumnsUsed = new Dictionary<string, System.Collections.Generic.HashSet<string>>();
        }

        /// <summary>
        /// Visits the <see cref="T:ValteMex.InformationService.Linq.ExpressionDefinition.ColumnExpression"></see>.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>
        /// The modified expression, if it or any subexpression was modified; otherwise,
        /// returns the original expression.
        /// </returns>
        public override Expression VisitColumnExpr(ColumnExpression column)
        {
            System.Collections.Generic.HashSet<string> columnsUsed;
            if (!allColumnsUsed.TryGetValue(column.TableAlias, out columnsUsed))
            {
                columnsUsed = new System.Collections.Generic.HashSet<string>();
                allColumnsUsed.Add(column.TableAlias, columnsUsed);
            }

            // Only the name is recorded, so references a.Name and a.Id give allColumnsUsed["a"] =
            // {Name, Id}.
            columnsUsed.Add(column.Name);

            return column;
        }

        /// <summary>
        /// Visits the specified select.
        /// </summary>
        /// <param name="select">The select.</param>
        /// <returns>Select with unused columns removed.</returns>
        public override Clause VisitSelect(SelectClause select)
        {
            ReadOnlyCollection<ColumnsClause> columns = select.Columns;
            
            // If nothing referenced this alias, no column is removed, but the columns are still
            // visited so their references reach inner selects.
            if (allColumnsUsed.TryGetValue(select.Alias, out var columnUsed))
            {
                List<ColumnsClause> columnsList = null;                
                for (int i = 0, n = select.Columns.Count; i < n; i++)
                {
                    ColumnsClause column = select.Columns[i];

                    if (!IsThisColumnAlreadyUsed(columnUsed, column))
                    {
                        column = null;
                    }
                    else
                    {
                        // Only kept columns have their expressions visited, so references made
                        // solely by dropped columns do not keep inner columns alive.
                        Expression expression = column.Expression.Accept(this);
                        if (expression != column.Expression)
                        {
                            column = new ColumnsClause(column.Name, expression);
                        }
                    }

                    // The list is copy-on-write, created at the first dropped or rewritten column
                    // and seeded with the unchanged ones before it; for columns A, B, C with only
                    // A and C used, B creates [A] and C is then appended to give [A, C].
                    if (!ReferenceEquals(column, select.Columns[i]) && columnsList == null)
                    {
                        columnsList = new List<ColumnsClause>();
                        for (int j = 0; j < i; j++)
                        {
                            columnsList.Add(select.Columns[j]);
                        }
                    }

                    if (column != null && columnsList != null)
                    {
                        columnsList.Add(column);
                    }
                }

                if (columnsList != null)
                {
                    columns = columnsList.AsReadOnly();
                }
            }
            else
            {
                select.Columns.Accept(this);
            }

            var orderby = select.OrderBy.Accept(this);
            var groupBy = select.GroupBy.Accept(this);
            Clause join = select.Join.Accept(this);
            Clause where = select.Where.Accept(this);            
            Clause source = select.From.Accept(this);

            // Changes are detected by reference, and any change produces a new SelectClause that
            // copies every other setting such as Top, Distinct and Count unchanged.
            if (columns != select.Columns || orderby != select.OrderBy || where != select.Where
                || source != select.From || groupBy != select.GroupBy || join != select.Join)
            {
                return new SelectClause
                           {
                               ResultType = select.ResultType, 
                               Alias = select.Alias,
                               Columns = columns,
                               From = source, 
                               Where = (WhereClause)where,
                               OrderBy = orderby,
                               GroupBy = groupBy,
                               Top = select.Top,                                     
                               WithRows = select.WithRows,
                               Projection = select.Projection,
                               WithLimitation = select.WithLimitation,
                               Join = (JoinClause)join,
							   Type = select.Type,
                               AsLeftJoin = select.AsLeftJoin,
                               Count = select.Count,
                               Distinct = select.Distinct
                           };
            }

            return select;
        }

        /// <summary>
        /// The output name is checked, unless the column wraps a column reference whose alias is
        /// non-empty and differs from it ignoring case; then the alias is checked, so a column "X"
        /// over alias "Y" is kept only if "Y" was recorded.
        /// </summary>
        private bool IsThisColumnAlreadyUsed(System.Collections.Generic.HashSet<string> columnUsed, ColumnsClause column)
        {
            var nameToTest = column.Name;
            if (column.Expression is ColumnExpression columnExpression 
                && !string.IsNullOrEmpty(columnExpression.ColumnAlias) 
                && !string.Equals(column.Name, columnExpression.ColumnAlias, StringComparison.OrdinalIgnoreCase))
                nameToTest = columnExpression.ColumnAlias;

            // The lookup uses the set's default comparer and is case-sensitive, even though the
            // alias test above ignores case.
            return columnUsed.Contains(nameToTest);
        }

        /// <summary>
        /// Visits the projection.
        /// </summary>
        /// <param name="projection">The projection.</param>
        /// <returns>
        /// Clone of projection with removed unused columns.
        /// </returns>
        public override Expression VisitQuery(QueryExpression projection)
        {
            Expression proj = projection.Tree.Projection.Accept(this);
            SelectClause select = projection.Tree.Accept<SelectClause>(this);
            if (proj != projection.Tree.Projection || select != projection.Tree)
            {
                // The rewritten projection is attached to the select returned by the visit, and a
                // new QueryExpression wraps it.
                select.Projection = proj;
                return new QueryExpression(select);
            }

            return projection;
        }
        
        /// <summary>
        /// The join condition is visited before the joined clause, so the columns it names are
        /// recorded before any inner select on the join side is pruned.
        /// </summary>
        public override Clause VisitJoin(JoinClause join)
        {            
            Expression cond = join.Condition.Accept(this);
            Clause j = join.Join.Accept(this);

            if (j != join.Join || cond != join.Condition)
            {
                return new JoinClause 
                {
                    Type = join.Type,
                    ResultType = join.ResultType,
                    Kind = join.Kind,
                    Alias = join.Alias,
                    Join = j, 
                    Condition = cond
                };
            }

            return join;

        }
    }
}
