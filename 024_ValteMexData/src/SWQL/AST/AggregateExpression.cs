/*
 * Models an aggregate function call over one argument expression, optionally marked DISTINCT, as
 * an immutable node of kind Aggregate. WriteTo turns it back into query text, and ReferencesEntity
 * and Equals both depend on the argument. Both Accept overloads hand visitors the
 * IAggregateExpression view of the node.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL.ParseTree;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal class AggregateExpression : SwqlExpression, IAggregateExpression
    {
        private readonly bool _isDistinct;
        private readonly string _name;
        private readonly SwqlExpression _expression;

        public bool IsDistinct
        {
            get { return _isDistinct; }
        }

        public SwqlExpression Arguments
        {
            get { return _expression; }
        }

        ISwqlExpression IAggregateExpression.Arguments
        {
            get { return Arguments; }
        }

        public string FunctionName
        {
            get { return _name; }
        }

        public AggregateExpression(string name, SwqlExpression expression, bool distinct = false, TypeInformation type = new TypeInformation())
            : base(ExpressionKind.Aggregate, type)
        {
            _name = name;
            _expression = expression;
            _isDistinct = distinct;
        }

        /// <summary>
        /// Writes NAME(expr), or NAME( DISTINCT expr) with a space on each side of the keyword. The
        /// argument is rendered through its ToString, not through WriteTo.
        /// </summary>
        public override void WriteTo(TextWriter writer)
        {
            writer.Write(FunctionName);
            writer.Write("(");
            if (IsDistinct)
            {
                writer.Write(" DISTINCT ");
            }
            writer.Write(_expression.ToString());
            writer.Write(")");
        }

        /// <summary>
        /// The function name plays no part here; the result is exactly the argument's answer for
        /// the path.
        /// </summary>
        internal override bool ReferencesEntity(string path)
        {
            return _expression.ReferencesEntity(path);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            }

            AggregateExpression other = obj as AggregateExpression;
            if (other == null) {
                return false;
            }

            // Two nodes are equal only if the base parts, the DISTINCT flag, the function name and
            // the argument all match. Names compare case-sensitively, so COUNT(x) and count(x) are
            // not equal.
            return base.Equals(other) && _isDistinct == other._isDistinct && _name == other._name && _expression.Equals(other._expression);
        }

        public override int GetHashCode()
        {
            // Folds the base hash and each field together with the multiply-by-397-then-XOR
            // pattern, using 0 for a null name or argument.
            return ((base.GetHashCode()*397 ^ _isDistinct.GetHashCode())*397 ^ (_name != null ? _name.GetHashCode() : 0))*397 ^ (_expression != null ? _expression.GetHashCode() : 0);
        }

        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            visitor.Visit((IAggregateExpression)this);
        }

        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            return visitor.Visit((IAggregateExpression)this);
        }
    }
}
