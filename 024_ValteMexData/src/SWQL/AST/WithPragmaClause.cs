using System;
using System.IO;
using System.Linq;
using ValteMex.Data.Query;

namespace ValteMex.Data.SWQL.AST
{
    internal class WithPragmaClause : WithClause, IWithPragmaClause
    {
        public static class Tokens
        {
            public const string NoPlanCache = "NOPLANCACHE";
            public const string QueryStats = "QUERYSTATS";
            public const string Snapshot = "SNAPSHOT";
            public const string Metadata = "METADATA";
            public const string Logs = "LOGS";
        }

        /// <summary>
        /// Lists the keywords the constructor accepts.
        /// </summary>
        private static readonly string[] _tokens = { Tokens.NoPlanCache, Tokens.QueryStats, Tokens.Snapshot, Tokens.Metadata, Tokens.Logs };

        public string Type { get; private set; }

        public WithPragmaClause(string type)
            : base(ExpressionKind.WithPragma)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            // The check ignores case, so "snapshot" is accepted and stored as SNAPSHOT. A keyword
            // outside the list raises a parser error.
            if (!_tokens.Contains(type, StringComparer.OrdinalIgnoreCase))
                throw new ParserException($"Unrecognized with clause: WITH {type}");
            Type = type.ToUpperInvariant();
        }

        public override void WriteTo(TextWriter writer)
        {
            writer.Write($"WITH {Type}");
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WithPragmaClause);
        }

        protected bool Equals(WithPragmaClause other)
        {
            return base.Equals(other) && string.Equals(Type, other.Type, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // The hash uses the same case-insensitive comparer as Equals, so clauses that compare
            // equal also hash alike.
            return base.GetHashCode() * 397 ^ (Type != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(Type) : 0);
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
