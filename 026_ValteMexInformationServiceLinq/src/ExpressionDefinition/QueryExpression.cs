/*
 * Wraps an already built SelectClause as an expression node of the extended Query type, taking
 * Type from the clause's ResultType. BaseQueryProvider.Parse uses such a node's tree directly
 * rather than analysing and optimizing it again. SwqlTreeVisitor instances are dispatched to
 * VisitQuery.
 */
using System;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.ExpressionDefinition
{
    public class QueryExpression : Expression
    {
        private SelectClause _tree;

        private readonly Type type;

        public QueryExpression(SelectClause selectClause)
        {
            _tree = selectClause;
            this.type = selectClause.ResultType;
        }

        public override ExpressionType NodeType => (ExpressionType)ExtendedExpressionType.Query;

        public override Type Type => this.type;

        public SelectClause Tree => _tree;

        protected override Expression Accept(ExpressionVisitor visitor)
        {
            SwqlTreeVisitor swqlVisitor = visitor as SwqlTreeVisitor;
            return swqlVisitor != null ? swqlVisitor.VisitQuery(this) : base.Accept(visitor);
        }
    }
}
