/*
 * For a statement returning XML AUTO, rejects a select list in which two columns resolve to the
 * same expression and output name, compared without case. Only the statement passed in is
 * examined, because the override does not call the base visit.
 */
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

using System.Collections.Generic;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class UniqueColumnsSelectedWhenReturnedAsXmlAuto : DefaultSwqlExpressionVisitor
    {
        internal override void Visit(SelectStatement statement)
        {
            // XmlReturnClause is matched by exact type, so a subclass with AUTO format is not
            // checked.
            if (statement.Return != null &&
                statement.Return.GetType() == typeof(XmlReturnClause) &&
                ((XmlReturnClause)statement.Return).Format == XmlReturnFormat.Auto)
            {
                var columnHash = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

                foreach (var column in statement.SelectClause.Columns)
                {
                    string columnAlias = column.Alias;
                    string columnExpression = column.Expression.ToString();
                    // Aliases that start with _Col are treated as generated and are replaced by
                    // the output name of the column's property or navigation reference.
                    bool isColumnAnInternalAlias = columnAlias.StartsWith("_Col", System.StringComparison.Ordinal);

                    if (column.Expression != null &&
                        column.Expression.ExpressionKind == ExpressionKind.Entity)
                    {
                        if (column.PropertyRef != null)
                        {
                            if (isColumnAnInternalAlias)
                            {
                                columnAlias = column.PropertyRef.OutputName;
                            }
                            columnExpression = column.PropertyRef.FullName;
                        }
                        else if (column.Expression is EntityExpression &&
                            ((EntityExpression)column.Expression).NavigationPropertyRef != null)
                        {
                            if (isColumnAnInternalAlias)
                            {
                                columnAlias = ((EntityExpression)column.Expression).NavigationPropertyRef.OutputName;
                            }
                            columnExpression = ((EntityExpression)column.Expression).FullName;
                        }
                    }
                    // The key combines expression and alias. For example, two columns with
                    // generated aliases _Col1 and _Col2 whose property refs both have full name
                    // P.Name and output name Name both give "P.Name as Name", and the second one
                    // throws.
                    var toKey = string.Format("{0} as {1}", columnExpression, columnAlias);
                    if (columnHash.Contains(toKey))
                    {
                        throw new ParserException(
                            "More than one property with same Name or Alias cannot be selected when using RETURN XML AUTO. Use different Alias name or change Return format.");
                    }

                    columnHash.Add(toKey);
                }
            }
        }
    }
}
