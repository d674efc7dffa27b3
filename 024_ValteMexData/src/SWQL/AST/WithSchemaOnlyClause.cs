using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Models the WITH SCHEMAONLY clause, which has no data. Any two instances are equal, the hash
    /// comes from the base alone, and WriteTo writes fixed text.
    /// </summary>
    internal class WithSchemaOnlyClause : WithClause, IWithSchemaOnlyClause
    {
        public const string Token = "SCHEMAONLY";

        public WithSchemaOnlyClause()
            : base(ExpressionKind.WithSchemaOnly)
        {
        }

        public override void WriteTo(TextWriter writer)
        {
            writer.Write("WITH SCHEMAONLY");
        }

        public override bool Equals(object obj)
        {
            return obj is WithSchemaOnlyClause;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // The cast makes this call bind to the visitor's Visit overload that takes
            // ISwqlExpression rather than one for this class, unlike the generic Accept below.
            visitor.Visit(this as ISwqlExpression);
        }

        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
