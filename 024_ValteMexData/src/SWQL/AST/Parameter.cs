/*
 * Defines two parameter nodes: a named placeholder written as "@name", and a name-to-value binding
 * written as "name=value" whose value may only be a constant or a parameter. Both compare by their
 * base state and name, the binding also by its value, and each dispatches to the visitor overload
 * for its own type.
 */
using System;
using System.IO;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{

    internal class ParameterExpression : SwqlExpression, IParameterExpression
    {
        /// <summary>
        /// The type defaults to the default TypeInformation value when the caller gives none.
        /// </summary>
        public ParameterExpression(string name, TypeInformation type = new TypeInformation())
            : base(ExpressionKind.Parameter, type)
        {
            // Empty names are rejected as well as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            this.Name = name;
        }

        public string Name { get; private set; }

        public override void WriteTo(TextWriter writer)
        {
            writer.Write("@");
            writer.Write(Name);
        }

        public override bool Equals(Object obj)
        {
            // Routes to the typed overload; anything that is not a ParameterExpression arrives
            // there as null and compares unequal.
            return Equals(obj as ParameterExpression);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            visitor.Visit(this);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            return visitor.Visit(this);
        }

        public bool Equals(ParameterExpression other)
        {
            if (other == null)
            {
                return false;
            }
            // The same instance is equal without comparing base state or names.
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return base.Equals(other) && object.Equals(other.Name, Name);
        }

        public override int GetHashCode()
        {
            // Combines the base hash with the name hash, matching Equals, which checks both base
            // state and name.
            return (base.GetHashCode()*397) ^ (Name != null ? Name.GetHashCode() : 0);
        }
    }

    internal class ParameterValueExpression : SwqlExpression, IParameterValueExpression
    {
        public string Name { get; private set; }

        public SwqlExpression Value { get; private set; }

        ISwqlExpression IParameterValueExpression.Value => Value;

        /// <summary>
        /// Yields an empty name bound to a NULL constant, so WriteTo gives "=" followed by that
        /// constant's text.
        /// </summary>
        internal ParameterValueExpression() : base(ExpressionKind.ParameterValue)
        {
            Name = string.Empty;
            Value = ConstantExpression.Make(ValueType.NULL, (string)null);
        }

        public ParameterValueExpression(string name, SwqlExpression expression) : base(ExpressionKind.ParameterValue)
        {
            if (name == null)
            {
                throw new System.ArgumentNullException(nameof(name));
            }

            // Only constants and parameters are accepted as values; any other kind throws
            // ArgumentException.
            if (expression.ExpressionKind != ExpressionKind.Constant && expression.ExpressionKind != ExpressionKind.Parameter)
            {
                throw new System.ArgumentException("Only constant and parameter expressions are allowed at this time", nameof(expression));
            }

            Name = name;
            Value = expression;
        }

        public override void WriteTo(TextWriter writer)
        {
            // The name is written without an "@", so binding x to the parameter y writes "x=@y".
            writer.Write(Name);
            writer.Write("=");
            Value.WriteTo(writer);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var expression = obj as ParameterValueExpression;

            if (expression == null)
            {
                return false;
            }

            // String.Equals compares names ordinally and case-sensitively, so bindings named "X"
            // and "x" differ.
            return base.Equals(expression) && Name.Equals(expression.Name) && Value.Equals(expression.Value);
        }

        public override int GetHashCode()
        {
            return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ (Value != null ? Value.GetHashCode() : 0);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            visitor.Visit(this);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            return visitor.Visit(this);
        }
    }
}
