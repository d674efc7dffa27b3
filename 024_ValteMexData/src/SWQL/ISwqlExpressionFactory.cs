/*
 * Builds SWQL syntax nodes, from single expressions up to whole select statements and query
 * expressions, and returns them only as interfaces. Many node kinds have overloads that differ
 * only in which optional parts they take, such as an alias, an entity reference, a property
 * reference or an argument list. The parameter lists mirror the properties of the interfaces they
 * return; for example, MakeSelectStatement takes one value for each of the nine parts
 * ISelectStatement exposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    public interface ISwqlExpressionFactory
    {
        IBinaryExpression MakeBinaryExpression(
            ExpressionKind operatorKind,
            ISwqlExpression left,
            ISwqlExpression right);

        /// <summary>
        /// The three-argument overload has no negate parameter; this is the overload that accepts a
        /// value for IBinaryExpression.Negate.
        /// </summary>
        IBinaryExpression MakeBinaryExpression(
            ExpressionKind operatorKind,
            ISwqlExpression left,
            ISwqlExpression right,
            bool negate);

        IConstantExpression MakeConstantExpression(ValueType type, string value);

        IFunctionCallExpression MakeFunctionCallExpression(string name, params ISwqlExpression[] parameters);
        IFunctionCallExpression MakeFunctionCallExpression(string name, IEnumerable<ISwqlExpression> parameters);

        /// <summary>
        /// The four source overloads cover each mix of an optional entity reference and an optional
        /// argument list, alongside the expression and alias.
        /// </summary>
        ISourceExpression MakeSourceExpression(
            ISwqlExpression expression,
            string alias);

        ISourceExpression MakeSourceExpression(
            ISwqlExpression expression,
            string alias,
            IEntityReference entityReference);

        ISourceExpression MakeSourceExpression(
            ISwqlExpression expression,
            string alias,
            IEnumerable<IParameterValueExpression> arguments);

        ISourceExpression MakeSourceExpression(
            ISwqlExpression expression,
            string alias,
            IEntityReference entityReference,
            IEnumerable<IParameterValueExpression> arguments);

        /// <summary>
        /// Entity expressions can be built from a path and member, from loose name parts, or from
        /// an IQualifiedName, each with or without a property reference already bound.
        /// </summary>
        IEntityExpression MakeEntityExpression(string path, string member);

        IEntityExpression MakeEntityExpression(string path, string member, IPropertyReference propertyReference);

        IEntityExpression MakeEntityExpression(params string[] names);

        /// <summary>
        /// The property reference comes before the params array because a params parameter must be
        /// last in C#.
        /// </summary>
        IEntityExpression MakeEntityExpression(IPropertyReference propertyReference, params string[] names);

        IEntityExpression MakeEntityExpression(IQualifiedName qualifiedName);

        IEntityExpression MakeEntityExpression(IQualifiedName qualifiedName, IPropertyReference propertyReference);

        /// <summary>
        /// References take either a schema IEntityType, with or without an alias, or a storage
        /// IStorageElement with an alias. These are the same two backings that
        /// IConceptualEntityReference and IStorageEntityReference expose.
        /// </summary>
        IEntityReference MakeEntityReference(IEntityType entity);

        IEntityReference MakeEntityReference(IEntityType entity, string alias);

        IEntityReference MakeEntityReference(IStorageElement storageElement, string alias);

        IPropertyReference MakePropertyReference(IEntityReference entityReference, string propertyName, string alias);

        IJoinClause MakeJoinClause(
            ISourceExpression identifier,
            JoinType type,
            ISwqlExpression onExpression);

        ISelectStatement MakeSelectStatement(
            ISelectClause select,
            IFromClause from,
            IWhereClause where,
            IGroupByClause groupBy,
            IOrderByClause orderBy,
            IEnumerable<IUnionClause> unions,
            IEnumerable<IWithClause> withs,
            IReturnClause returnClause,
            string tag);

        ISelectClause MakeSelectClause(
            ITopExpression top,
            bool distinct,
            IEnumerable<IColumnExpression> columns);

        /// <summary>
        /// Takes an existing column as well as the new expression and alias, unlike the
        /// two-argument overload.
        /// </summary>
        IColumnExpression MakeColumnExpression(IColumnExpression orig, ISwqlExpression expression, string alias);

        IColumnExpression MakeColumnExpression(ISwqlExpression expression, string alias);

        IFromClause MakeFromClause(IEnumerable<ISourceExpression> sources, IEnumerable<IJoinClause> joins);

        IWhereClause MakeWhereClause(ISwqlExpression expression);

        /// <summary>
        /// The row window clause is passed in here and read back as IOrderByClause.RowWindow.
        /// </summary>
        IOrderByClause MakeOrderByClause(IEnumerable<IOrderByColumn> columns,
                                         IWithRowWindowClause rowWindowClause);

        IWithGranularityClause MakeWithGranularityClause(TimeSpan granularity);

        IOrderByColumn MakeOrderByColumn(
            ISwqlExpression expression,
            SortDirection direction);

        IHavingExpression MakeHavingExpression(IBinaryExpression expr);

        /// <summary>
        /// Accepts either a flat expression list or explicit grouping sets. IGroupByClause exposes
        /// only GroupingSets, so the flat form is read back through that property.
        /// </summary>
        IGroupByClause MakeGroupByClause(
            IEnumerable<ISwqlExpression> expressions,
            IHavingExpression havingExpression);

        IGroupByClause MakeGroupByClause(
            IEnumerable<IGroupingSet> groupingSets,
            IHavingExpression havingExpression);

        IGroupingSet MakeGroupingSet(IEnumerable<ISwqlExpression> expressions);

        IUnionClause MakeUnionClause(ISelectStatement select, bool distinct);

        IQueryExpr MakeQueryExpr(IEnumerable<ISelectStatement> selects);

        IExpressionListExpression MakeExpressionListExpression(IEnumerable<ISwqlExpression> expresssionList);

        IUnaryExpression MakeUnaryExpression(UnaryOperator @operator,
                                             ISwqlExpression expression);

        /// <summary>
        /// Takes the aggregate by a name string, the way IAggregateExpression exposes it through
        /// FunctionName, and distinct sets IsDistinct.
        /// </summary>
        IAggregateExpression MakeAggregateExpression(
            String name,
            ISwqlExpression expression,
            bool distinct);

        IParameterExpression MakeParameterExpression(string name);

        IParameterValueExpression MakeParameterValueExpression(
            string name,
            ISwqlExpression expression);

        ISearchedCaseExpression MakeSearchedCaseExpression(
            IList<IWhenClause> whenClauses,
            ISwqlExpression elseExpression);

        IWhenClause MakeWhenClause(ISwqlExpression whenExpression,
                                   ISwqlExpression resultExpression);

        /// <summary>
        /// isPercentage marks the count as a percentage of rows and is read back as
        /// ITopExpression.IsPercentage.
        /// </summary>
        ITopExpression MakeTopExpression(
            ISwqlExpression topExpression,
            bool isPercentage);
    }
}
