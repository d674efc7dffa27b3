/*
 * Models a WITH LIMITATION clause that carries one integer limitation id. The id is fixed at
 * construction and exposed as LimitationID. WriteTo writes it back as query text. Equality and
 * hashing combine the base parts with the id, and both Accept overloads reject a null visitor
 * before dispatching.
 */
using System;
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    internal class WithLimitationClause : WithClause, IWithLimitationClause
    {
        public WithLimitationClause(int limitationId)
            : base(ExpressionKind.WithLimitation)
        {
            this.limitationId = limitationId;
        }

        private readonly int limitationId;

        public int LimitationID => limitationId;

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");

            visitor.Visit(this);
        }

        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");

            return visitor.Visit(this);
        }

        public override void WriteTo(TextWriter writer)
        {
            // The id is substituted into the format string, so id 7 writes "WITH LIMITATION 7 "
            // with a trailing space that separates it from what follows.
            writer.Write("WITH LIMITATION {0} ", limitationId);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var that = obj as WithLimitationClause;
            if (that == null)
                return false;

            // Clauses with the same id are equal only if the base comparison also holds.
            return base.Equals(that) && limitationId == that.limitationId;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode()
                 ^ limitationId.GetHashCode();
        }
    }
}
