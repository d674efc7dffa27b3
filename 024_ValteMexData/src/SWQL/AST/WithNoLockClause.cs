/*
 * Models the WITH NOLOCK clause, which has no data. Because of that, any two instances are equal,
 * and the hash comes from the base alone so it stays consistent with that equality.
 */
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    internal class WithNoLockClause : WithClause, IWithNoLockClause
    {
        public const string Token = "NOLOCK";

        public WithNoLockClause()
            : base(ExpressionKind.WithNoLock)
        {
        }

        public override void WriteTo(TextWriter writer)
        {
            writer.Write("WITH NOLOCK");
        }

        public override bool Equals(object obj)
        {
            // Equality depends only on the runtime type, because the clause carries no values to
            // compare.
            return obj is WithNoLockClause;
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
