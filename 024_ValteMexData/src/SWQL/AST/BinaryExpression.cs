/*
 * Represents a two-operand expression whose ExpressionKind is the operator, with an optional NOT
 * prefix. For operators that TypeHelper reports as associative, the constructor tracks a height
 * per node. When the two sides of a chain of the same non-negated operator differ by more than one
 * level, it rotates one level to keep long chains shallow. WriteTo renders the tree back to query
 * text, with parentheses around each node.
 */
using System;
using System.Diagnostics;
using System.IO;
using ValteMex.Data.Utility;
namespace ValteMex.Data.SWQL.AST
{
    internal class BinaryExpression : SwqlExpression, IBinaryExpression
    {
        private readonly SwqlExpression _lhs;
        private readonly SwqlExpression _rhs;
        private readonly bool _negate;
        /// <summary>
        /// Depth of the chain of same-operator, non-negated binaries rooted here. It is 0 for
        /// negated or non-associative nodes, and 1 for a node whose children are not part of such a
        /// chain.
        /// </summary>
        private readonly int _height;

        public BinaryExpression(ExpressionKind oper, SwqlExpression left, SwqlExpression right, bool negate = false, TypeInformation type = new TypeInformation())
            : base(oper, type)
        {
            if (left == null)
                throw new ArgumentNullException("left");
            if (right == null)
                throw new ArgumentNullException("right");
            _lhs = left;
            _rhs = right;
            _negate = negate;
            _height = 0;

            var leftAsBinary = left as BinaryExpression;
            var rightAsBinary = right as BinaryExpression;
            // Only children with the same operator and no negation count toward the height. Any
            // other child counts as 0, so the rotation below never mixes different operators.
            if (!negate && TypeHelper.IsAssociativeBinaryOperator(oper))
            {
                int leftHeight = 0;
                int rightHeight = 0;
                if (leftAsBinary != null && leftAsBinary.ExpressionKind == oper && !leftAsBinary.Negate)
                    leftHeight = leftAsBinary._height;
                if (rightAsBinary != null && rightAsBinary.ExpressionKind == oper && !rightAsBinary.Negate)
                    rightHeight = rightAsBinary._height;

                _height = Math.Max(leftHeight, rightHeight) + 1;

                SwqlExpression taller;
                SwqlExpression shorter;
                // The left side is more than one level taller, so the taller grandchild is lifted
                // into the left slot and the shorter one is joined with the old right side. Trace
                // for ((a+b)+c)+d: left height is 2 and right is 0, so TallerShorter picks a+b as
                // taller and c as shorter. The result is (a+b)+(c+d), with height 2 instead of 3.
                if (leftAsBinary != null && leftHeight - rightHeight > 1)
                {
                    TallerShorter(leftAsBinary.Left, leftAsBinary.Right, out taller, out shorter);

                    _lhs = taller;
                    leftHeight--;
                    _rhs = rightAsBinary = new BinaryExpression(oper, shorter, _rhs, false, type);
                    rightHeight = rightAsBinary._height;
                }
                else if (rightAsBinary != null && rightHeight - leftHeight > 1)
                {
                    // Mirror case for a taller right side. The new left node puts the shorter
                    // grandchild before the old left operand, so the left-to-right order of
                    // operands can change here, as it can in the case above.
                    TallerShorter(rightAsBinary.Left, rightAsBinary.Right, out taller, out shorter);
                    _lhs = leftAsBinary = new BinaryExpression(oper, shorter, _lhs, false, type);
                    leftHeight = leftAsBinary._height;
                    _rhs = taller;
                    rightHeight--;
                }

                // The height is recomputed after any rotation, so parents built later see the
                // balanced value.
                _height = Math.Max(leftHeight, rightHeight) + 1;
            }
        }

        /// <summary>
        /// Chooses which grandchild stays in place. A non-binary operand is always the shorter one,
        /// and between two binaries the one with the greater stored height wins, with ties going to
        /// the right. When neither is binary, the right one is reported as taller.
        /// </summary>
        private void TallerShorter(SwqlExpression left, SwqlExpression right, out SwqlExpression taller, out SwqlExpression shorter)
        {
            BinaryExpression leftAsBin = left as BinaryExpression;
            BinaryExpression rightAsBin = right as BinaryExpression;
            if (leftAsBin == null)
            {
                taller = right;
                shorter = left;
            }
            else if (rightAsBin == null)
            {
                taller = left;
                shorter = right;
            }
            else if (leftAsBin._height > rightAsBin._height)
            {
                taller = leftAsBin;
                shorter = rightAsBin;
            }
            else
            {
                taller = rightAsBin;
                shorter = leftAsBin;
            }
        }

        public SwqlExpression Left
        {
            get { return _lhs; }
        }

        ISwqlExpression IBinaryExpression.Left
        {
            get { return Left; }
        }

        public SwqlExpression Right
        {
            get { return _rhs; }
        }

        ISwqlExpression IBinaryExpression.Right
        {
            get { return Right; }
        }

        public bool Negate
        {
            get { return _negate; }
        }

        /// <summary>
        /// Renders an optional 'NOT ' followed by '(lhs op rhs)', taking the operator symbol from
        /// TypeHelper. A subquery on either side, and the right side of In or NotIn, are written
        /// through WriteWithParen.
        /// </summary>
        public override void WriteTo(TextWriter writer)
        {
            if (Negate)
                writer.Write("NOT ");
            writer.Write("(");
            if (_lhs.ExpressionKind == ExpressionKind.Select)
                WriteWithParen(writer, _lhs);
            else
                _lhs.WriteTo(writer);

            writer.Write(" " + TypeHelper.GetOperatorSymbol(ExpressionKind) + " ");

            if (ExpressionKind == ExpressionKind.In || ExpressionKind == ExpressionKind.NotIn || _rhs.ExpressionKind == ExpressionKind.Select)
                WriteWithParen(writer, _rhs);
            else
                _rhs.WriteTo(writer);
            writer.Write(")");
        }

        internal override bool ReferencesEntity(string path)
        {
            return _lhs.ReferencesEntity(path) || _rhs.ReferencesEntity(path);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            BinaryExpression other = obj as BinaryExpression;
            if (other == null)
            {
                return false;
            }

            // Compares the base parts, both operands and the negation flag. Equality is over the
            // stored shape, so (a+b)+c and a+(b+c) are not equal.
            return base.Equals(obj) && _lhs.Equals(other._lhs) && _rhs.Equals(other._rhs) && _negate == other._negate;
        }

        public override int GetHashCode()
        {
            int hash = 31 * base.GetHashCode() + (_lhs == null ? 0 : _lhs.GetHashCode());
            hash = 31 * hash + (_rhs == null ? 0 : _rhs.GetHashCode());
            hash = 31 * hash + _negate.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            visitor.Visit((IBinaryExpression)this);
        }

        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            return visitor.Visit((IBinaryExpression)this);
        }
    }
}
