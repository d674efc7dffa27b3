/*
 * Rewrites an expression so that chosen subexpressions become references to columns of a new table
 * alias, and collects the column definitions for those columns. ProjectColumns must run first: it
 * resets the map, column list and name set and asks ColumnNominator which nodes may become
 * columns. The overridden Visit then replaces the topmost candidate nodes and leaves their
 * children alone. Other nodes are walked into through the base visitor. The result is the
 * rewritten expression paired with the columns in ordinal order.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Core
{
    internal class ColumnProjector : SwqlTreeVisitor
    {
        private ColumnNominator nominator;
        private Dictionary<ColumnExpression, ColumnExpression> map;
        private List<ColumnsClause> columns;
        private HashSet<string> columnNames;
        private HashSet<Expression> candidates;
        private string[] existingAlias;
        private string newAlias;
        /// <summary>
        /// Counter for generated names; ProjectColumns does not reset it, so names keep counting
        /// across calls on the same instance.
        /// </summary>
        private int iColumn;

        internal ColumnProjector(Func<Expression, bool> fnCanBeColumn)
        {
            nominator = new ColumnNominator(fnCanBeColumn);
        }

        internal ProjectedColumns ProjectColumns(Expression expression, string newAlias, params string[] existingAlias)
        {
            map = new Dictionary<ColumnExpression, ColumnExpression>();
            columns = new List<ColumnsClause>();
            columnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            this.newAlias = newAlias;
            this.existingAlias = existingAlias;
            candidates = nominator.Nominate(expression);
            return new ProjectedColumns(expression.Accept(this), columns.AsReadOnly());
        }

        public override Expression Visit(Expression expression)
        {
            if (candidates.Contains(expression))
            {
                ColumnExpression existing, mapped;
                int ordinal;
                string columnName;

                if (expression.NodeType == (ExpressionType)ExtendedExpressionType.Column)
                {
                    existing = (ColumnExpression)expression;
                    // ColumnExpression does not override equality, so the map is keyed by
                    // instance; the same column met twice yields one column definition.
                    if (map.TryGetValue(existing, out mapped))
                    {
                        return mapped;
                    }

                    // This clears the navigation path on the input column itself, and it happens
                    // for columns of any alias.
                    existing.NavigationPath = null;

                    // this one of the columns of interest
                    if (Array.IndexOf(existingAlias, existing.TableAlias) >= 0)
                    {
                        ordinal = columns.Count;
                        string colName = existing.Name;
                        // Yields the original name unless it is taken. For example, if "Name" is
                        // already used the result is "Name1", then "Name2".
                        columnName = GetUniqueColumnName(existing.Name);

                        // A column that already had an alias is exposed under that alias. If the
                        // unique name differs from the original name, that unique name becomes its
                        // new alias.
                        if (existing.ColumnAlias != null)
                        {
                            existing.Name = existing.ColumnAlias;
                            existing.ColumnAlias = null;
                        }

                        if (colName != columnName)
                        {
                            existing.ColumnAlias = columnName;
                        }

                        columns.Add(new ColumnsClause(columnName, existing));
                        // The replacement points at the new alias, and its ordinal is its position
                        // in the columns list.
                        mapped = new ColumnExpression(existing.Type, newAlias, existing.ColumnAlias, columnName, ordinal);
                        map[existing] = mapped;
                        columnNames.Add(columnName);
                        return mapped;
                    }
                    // Columns of aliases outside existingAlias are kept as they are.
                    return existing;
                }
                else
                {
                    // A candidate that is not a plain column becomes a computed column named c0,
                    // c1 and so on, skipping any name already in use.
                    columnName = GetNextColumnName();
                    ordinal = columns.Count;
                    columns.Add(new ColumnsClause(columnName, expression));
                    return new ColumnExpression(expression.Type, newAlias, null, columnName, ordinal);
                }
            }
            return base.Visit(expression);
        }

        private bool IsColumnNameInUse(string name)
        {
            return columnNames.Contains(name);
        }

        private string GetUniqueColumnName(string name)
        {
            string baseName = name;
            int suffix = 1;
            while (IsColumnNameInUse(name))
            {
                name = baseName + (suffix++);
            }

            return name;
        }

        private string GetNextColumnName()
        {
            return GetUniqueColumnName(@"c" + (iColumn++));
        }

        private class ColumnNominator : SwqlTreeVisitor
        {
            private Func<Expression, bool> fnCanBeColumn;

            private bool isBlocked;

            private HashSet<Expression> candidates;

            internal ColumnNominator(Func<Expression, bool> fnCanBeColumn)
            {
                this.fnCanBeColumn = fnCanBeColumn;
            }

            internal HashSet<Expression> Nominate(Expression expression)
            {
                candidates = new HashSet<Expression>();
                isBlocked = false;
                expression.Accept(this);
                return candidates;
            }

            /// <summary>
            /// Works bottom-up. Children are visited with the flag cleared; if any child was
            /// blocked, this node cannot be a candidate. Otherwise fnCanBeColumn decides, and a
            /// rejection blocks the node. OR-ing in the saved flag at the end lets a blocked
            /// sibling also block the common parent.
            /// </summary>
            public override Expression Visit(Expression expression)
            {
                Expression result = expression;
                if (expression != null)
                {
                    bool saveIsBlocked = isBlocked;
                    isBlocked = false;
                    base.Visit(expression);
                    if (!isBlocked)
                    {
                        if (fnCanBeColumn(expression))
                        {
                            candidates.Add(expression);
                        }
                        else
                        {
                            isBlocked = true;
                        }
                    }
                    isBlocked |= saveIsBlocked;
                }
                return result;
            }
        }
    }
}
