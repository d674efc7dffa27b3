using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.Helpers;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Core
{
    /// <summary>
    /// Turns a select's projection into the projector delegate: each column of the select's alias
    /// becomes a read of that ordinal from the current row, and a nested query becomes a sub-query
    /// run for the row.
    /// </summary>
    internal class ProjectionSubstituter : SwqlTreeVisitor
    {
        private static readonly MethodInfo GetValueMethod = typeof(ProjectionRow).GetMethod(nameof(ProjectionRow.GetValue));
        private static readonly MethodInfo ExecuteSubQueryMethod = typeof(ProjectionRow).GetMethod(nameof(ProjectionRow.ExecuteSubQuery));
        private static readonly MethodInfo ChangeTypeMethod = typeof(ProjectionSubstituter).GetMethod(nameof(ChangeType), BindingFlags.Static | BindingFlags.NonPublic);

        private ParameterExpression row;
        private string alias;

        internal LambdaExpression Substitute(Expression projection, string alias)
        {
            this.row = Expression.Parameter(typeof(ProjectionRow), "row");
            this.alias = alias;
            return Expression.Lambda(projection.Accept(this), row);
        }

        public override Expression VisitColumnExpr(ColumnExpression column)
        {
            if (column.TableAlias != alias)
            {
                return column;
            }
            Expression value = Expression.Call(row, GetValueMethod, Expression.Constant(column.Ordinal));
            return Expression.Convert(Expression.Call(ChangeTypeMethod, value, Expression.Constant(column.Type, typeof(Type))), column.Type);
        }

        public override Expression VisitQuery(QueryExpression query)
        {
            LambdaExpression subQuery = Expression.Lambda(query, row);
            Type elementType = TypeHelper.GetElementType(query.Type);
            return Expression.Convert(
                Expression.Call(row, ExecuteSubQueryMethod.MakeGenericMethod(elementType), Expression.Constant(subQuery)),
                query.Type);
        }

        /// <summary>
        /// The row holds the service's column type, which may differ from the property type (Int32
        /// for a long, for example); null stays null.
        /// </summary>
        private static object ChangeType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                return Enum.ToObject(target, value);
            }
            return value is IConvertible ? Convert.ChangeType(value, target, CultureInfo.InvariantCulture) : ValueConvertor.ChangeType(target, value);
        }
    }
}
