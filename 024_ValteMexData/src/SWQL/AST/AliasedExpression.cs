/*
 * Serves as the base for nodes that wrap one inner expression under an optional alias. The alias
 * is stored through StringTable and is never null, and AliasDefined treats an empty alias as
 * absent. Subclasses such as ColumnExpression inherit rendering, equality and entity lookup, and
 * override Alias and Accept.
 */
using System;
using System.Diagnostics;
using System.IO;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal abstract class AliasedExpression : SwqlExpression, IAliasedExpression
    {
        private readonly SwqlExpression _expression;
        private readonly string _alias;

        public virtual string Alias
        {
            get
            {
                return _alias;
            }
        }

        public bool AliasDefined
        {
            get
            {
                return !String.IsNullOrEmpty(_alias);
            }
        }

        public SwqlExpression Expression
        {
            get
            {
                return _expression;
            }
        }

        ISwqlExpression IAliasedExpression.Expression
        {
            get
            {
                return Expression;
            }
        }

        protected AliasedExpression(SwqlExpression expression, string alias, ExpressionKind expressionType, TypeInformation type = new TypeInformation(), ProcessingState state = null)
            : base(expressionType, type, state)
        {
            _expression = expression;
            // Any null result from StringTable.Get becomes an empty string, so _alias is never
            // null and AliasDefined is the only test callers need.
            _alias = StringTable.Get(alias) ?? string.Empty;
        }

        public override void WriteTo(TextWriter writer)
        {
            // A subquery is set on its own lines. WriteLine emits a newline, '(' and another
            // newline before it, and a newline comes before the closing ')'. ' AS alias' follows
            // only when an alias exists.
            bool subSelect = Expression.ExpressionKind == ExpressionKind.Select;
            if (subSelect)
                writer.WriteLine(Environment.NewLine + "(");
            Expression.WriteTo(writer);
            if (subSelect)
                writer.Write(Environment.NewLine + ")");
            if (AliasDefined)
                writer.Write(" AS " + _alias);
        }

        internal override bool ReferencesEntity(string path)
        {
            return _expression.ReferencesEntity(path);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            AliasedExpression other = obj as AliasedExpression;
            if (other == null)
            {
                return false;
            }

            return base.Equals(other) && _alias == other._alias && _expression.Equals(other._expression);
        }

        /// <summary>
        /// The hash uses only the wrapped expression and the alias, not the base parts. It stays
        /// consistent with Equals, because equal objects always share both.
        /// </summary>
        public override int GetHashCode()
        {
            return (_expression != null ? _expression.GetHashCode() : 0) * 397 ^ (_alias != null ? _alias.GetHashCode() : 0);
        }

        /// <summary>
        /// Dispatches through the general ISwqlExpression overload. ColumnExpression overrides this
        /// to reach its own specific overload.
        /// </summary>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            visitor.Visit((ISwqlExpression)this);
        }

        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            return visitor.Visit((ISwqlExpression)this);
        }
    }
}
