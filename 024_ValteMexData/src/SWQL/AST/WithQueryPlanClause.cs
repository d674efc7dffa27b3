using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Models the WITH QUERYPLAN clause, which has no data. Any two instances are equal, the hash
    /// comes from the base alone, and WriteTo always writes the same fixed text.
    /// </summary>
    internal class WithQueryPlanClause : WithClause, IWithQueryPlanClause
    {
        public const string Token = "QUERYPLAN";

        public WithQueryPlanClause()
            : base(ExpressionKind.WithQueryPlan)
        {
        }

        public override void WriteTo(TextWriter writer)
        {
            writer.Write("WITH QUERYPLAN");
        }

        public override bool Equals(object obj)
        {
            // Only the runtime type is compared, because there are no fields.
            return obj is WithQueryPlanClause;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
