/*
 * Wraps an optional binary condition for the HAVING part of a grouped query. With no condition,
 * IsDefined is false, WriteTo writes nothing and the hash is 0; GroupByClause uses this state to
 * stand for an absent HAVING. With a condition, the output is HAVING followed by the condition's
 * own text, and the equality and entity-reference checks pass through to that condition.
 */
using System;
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    internal class HavingExpression : SwqlExpression, IHavingExpression
    {
        /// <summary>
        /// Builds an undefined HAVING; GroupByClause uses this as its default value.
        /// </summary>
        internal HavingExpression()
            : base(ExpressionKind.Having)
        {
        }

        private readonly BinaryExpression _expression;

        /// <summary>
        /// Passing null here gives the same undefined state as the parameterless constructor.
        /// </summary>
        public HavingExpression(BinaryExpression expr) : this()
        {
            this._expression = expr;
        }

        public bool IsDefined
        {
            get { return _expression != null; }
        }

        public BinaryExpression Expression { get { return _expression; } }

        IBinaryExpression IHavingExpression.Expression => _expression;

        internal override bool ReferencesEntity(string path)
        {
            // Without a condition, the answer comes from the base class alone.
            if (_expression != null && _expression.ReferencesEntity(path))
            {
                return true;
            }

            return base.ReferencesEntity(path);
        }

        public override void WriteTo(TextWriter writer)
        {
            if (_expression != null)
            {
                writer.Write("HAVING ");
                _expression.WriteTo(writer);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            HavingExpression other = obj as HavingExpression;
            if (other == null)
            {
                return false;
            }

            // Two undefined instances are equal when their base state matches, and a defined
            // instance never equals an undefined one.
            return
                base.Equals(other) &&
                (_expression == null ? other._expression == null : _expression.Equals(other._expression));
        }

        public override int GetHashCode()
        {
            return _expression == null ? 0 : _expression.GetHashCode();
        }

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            visitor.Visit(this);
        }

        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            return visitor.Visit(this);
        }
    }
}
