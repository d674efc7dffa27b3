/*
 * Describes one join: the source being joined, the join type, the ON condition and an optional tag
 * string. The constructor requires a non-null source whose ExpressionKind is Source, and a
 * non-null ON condition. The tag defaults to an empty string. WriteTo puts the join keyword text,
 * the source and the ON condition on one line. Equals and GetHashCode cover the type, source,
 * condition and tag together with base state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    internal class JoinClause : SwqlExpression, IJoinClause
    {
        private readonly SourceExpression _identifier;

        public SourceExpression Source { get { return _identifier; } }

        ISourceExpression IJoinClause.Source => Source;

        /// <summary>
        /// Empty unless the four-argument constructor supplies a value.
        /// </summary>
        private readonly String _tag = String.Empty;

        public String Tag { get { return _tag; } }

        private readonly JoinType _type;

        public JoinType Type { get { return _type; } }

        private readonly SwqlExpression _onExpression;

        public SwqlExpression OnFragment { get { return _onExpression; } }

        ISwqlExpression IJoinClause.OnFragment => OnFragment;

        public JoinClause(SourceExpression identifier, JoinType type, SwqlExpression onExpression)
            : base(ExpressionKind.Join)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }
            // Checks the kind the instance reports, not only its static type, so a
            // SourceExpression that reports another kind is rejected.
            if (identifier.ExpressionKind != ExpressionKind.Source)
            {
                throw new ArgumentException("Joins can only contain table or subquery expressions.", "identifier");
            }
            if (onExpression == null)
            {
                throw new ArgumentNullException("onExpression");
            }

            this._type = type;
            this._identifier = identifier;
            this._onExpression = onExpression;
        }

        public JoinClause(SourceExpression identifier, JoinType type, SwqlExpression onExpression, String tag)
            : this(identifier, type, onExpression)
        {
            // Set only after the chained constructor has checked the other arguments; the tag
            // itself is stored as given.
            this._tag = tag;
        }

        public override void WriteTo(TextWriter writer)
        {
            // Writes the text TypeHelper gives for the join type, then " " and the source, then "
            // ON " and the condition. The source and the condition are turned into text by string
            // concatenation, which calls their ToString, not their WriteTo.
            writer.Write(TypeHelper.GetJoinString(this._type));
            writer.Write(" " + this._identifier);
            writer.Write(" ON " + this._onExpression);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            JoinClause other = obj as JoinClause;
            if (other == null)
            {
                return false;
            }

            // The tag comparison uses string.Equals, which is ordinal and case-sensitive.
            return (base.Equals(other) && this._type == other._type && this._identifier.Equals(other._identifier) &&
                    this._onExpression.Equals(other._onExpression) && this._tag.Equals(other._tag));
        }

        public override int GetHashCode()
        {
            // Overflow is fine, converts to negative int
            unchecked
            {
                // Starts from the base hash, then folds in the source, type, condition and tag, in
                // that order, with *397 and XOR; null members add 0.
                int hash = base.GetHashCode();
                hash = (hash * 397) ^ (this._identifier != null ? this._identifier.GetHashCode() : 0);
                hash = (hash * 397) ^ this._type.GetHashCode();
                hash = (hash * 397) ^ (this._onExpression != null ? this._onExpression.GetHashCode() : 0);
                hash = (hash * 397) ^ (this._tag != null ? this._tag.GetHashCode() : 0);
                return hash;
            }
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
