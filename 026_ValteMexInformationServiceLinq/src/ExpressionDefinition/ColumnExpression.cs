/*
 * Custom expression node for a column of an SWQL table alias, reported under the extended Column
 * node type. Accept sends SwqlTreeVisitor instances to VisitColumnExpr and other visitors to the
 * base behaviour. TableAlias, Ordinal and Type are fixed at construction. Name, ColumnAlias,
 * NavigationPath and Aggregate stay mutable, and ColumnProjector rewrites them in place.
 */
using System;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.ExpressionDefinition
{
    public class ColumnExpression : Expression
    {
        private readonly string tableAlias;

        private readonly int ordinal;

        private readonly Type type;

        public ColumnExpression(Type type, string tableAlias, string columnAlias, string name, int ordinal)
        {
            // ResultType starts equal to Type but can later be reassigned without changing Type.
            ResultType = type;
            this.tableAlias = tableAlias;
            ColumnAlias = columnAlias;
            Name = name;
            this.ordinal = ordinal;
            this.type = type;
        }

        public override ExpressionType NodeType => (ExpressionType)ExtendedExpressionType.Column;

        public override Type Type => this.type;

        public string TableAlias => this.tableAlias;

        public string Name { get; set; }

        public string ColumnAlias { get; set; }

        public Type ResultType { get; set; }

        public string NavigationPath { get; set; }

        public AggregateTypes Aggregate { get; set; }

        public int Ordinal => this.ordinal;

        protected override Expression Accept(ExpressionVisitor visitor)
        {
            SwqlTreeVisitor swqlVisitor = visitor as SwqlTreeVisitor;
            return swqlVisitor != null ? swqlVisitor.VisitColumnExpr(this) : base.Accept(visitor);
        }
    }
}
