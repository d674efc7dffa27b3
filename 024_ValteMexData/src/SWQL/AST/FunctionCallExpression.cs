/*
 * Represents a call to a SWQL function as a name plus an ordered list of argument expressions,
 * with the expression kind fixed to FunctionCall and an optional type handed to the base. The
 * arguments are copied into a private list when the node is built. They are exposed only through a
 * read-only wrapper that is created on first use and also serves the interface view. WriteTo
 * renders the call as Name(arg,arg). Equals and GetHashCode compare the name and the arguments by
 * position, and both Accept overloads hand the node to the visitor's Visit overload for this type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Currently suppressed because it's temporarily elevated from level 3 to level 2 as part of expanding the rule.")]
    internal class FunctionCallExpression
        : SwqlExpression, IFunctionCallExpression
    {
        private readonly String _functionName;

        /// <summary>
        /// Name of SWQL function which should be executed and call to which represents this expression.
        /// </summary>
        public String FunctionName { get { return _functionName; } }


        /// <summary>
        /// The node's own copy of the arguments: the constructor copies the caller's sequence, so
        /// later changes to that sequence do not reach this node.
        /// </summary>
        private readonly List<SwqlExpression> _parameters;
        /// <summary>
        /// Built on the first read of Parameters and then reused; it wraps _parameters rather than
        /// copying it.
        /// </summary>
        private ReadOnlyCollection<SwqlExpression> _parametersRO;
        /// <summary>
        /// List of parameters which should be passed to the function.
        /// </summary>
        public ReadOnlyCollection<SwqlExpression> Parameters
        {
            get
            {
                if (_parametersRO == null)
                {
                    _parametersRO = _parameters.AsReadOnly();
                }
                return _parametersRO;
            }
        }

        /// <summary>
        /// The interface view returns the same cached read-only collection, upcast to
        /// ISwqlExpression.
        /// </summary>
        IEnumerable<ISwqlExpression> IFunctionCallExpression.Parameters
        {
            get { return this.Parameters; }
        }

        /// <summary>
        /// The List constructor throws ArgumentNullException when parameters is null. When no type
        /// is given, default(TypeInformation) goes to the base.
        /// </summary>
        public FunctionCallExpression(String functionName, IEnumerable<SwqlExpression> parameters, TypeInformation type = default(TypeInformation))
            : base(ExpressionKind.FunctionCall, type)
        {
            this._functionName = functionName;
            _parameters = new List<SwqlExpression>(parameters);
        }

        /// <summary>
        /// Casting the array to IEnumerable sends the call to the constructor above; without the
        /// cast this params overload would be chosen again and chain to itself.
        /// </summary>
        public FunctionCallExpression(String functionName, params SwqlExpression[] parameters)
            : this(functionName, (IEnumerable<SwqlExpression>)parameters)
        {
        }

        public override void WriteTo(TextWriter writer)
        {
            writer.Write(FunctionName);
            writer.Write("(");
            // Becomes true once the first argument has been written, so every later argument gets
            // a comma in front: arguments x and y render as Name(x,y), and no arguments render as
            // Name().
            bool first = false;
            foreach (SwqlExpression parameter in this._parameters)
            {
                if (first)
                {
                    writer.Write(",");
                }
                parameter.WriteTo(writer);
                first = true;
            }
            writer.Write(")");
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            FunctionCallExpression other = obj as FunctionCallExpression;
            if (other == null)
            {
                return false;
            }

            // The arguments are compared pair by pair only when the base state, the name and the
            // count all match; the name test with == is ordinal and case-sensitive.
            bool res = (base.Equals(other) && this._functionName == other._functionName &&
                        this._parameters.Count == other._parameters.Count);
            if (res)
            {
                for (int n = 0; n < this._parameters.Count; n++)
                {
                    res =  res && this._parameters[n].Equals(other._parameters[n]);
                }
            }
            return res;
        }

        public override int GetHashCode()
        {
            // Overflow is fine, converts to negative int
            unchecked
            {
                // The name hash is folded with each argument hash in order, multiplying by 397 and
                // XORing. For name hash h and arguments a, b the result is ((h*397)^a)*397^b, so
                // the same arguments in another order usually give another hash.
                int hash = (this._functionName != null ? this._functionName.GetHashCode() : 0);
                if (Parameters != null)
                {
                    foreach (var parameter in Parameters)
                    {
                        hash = (hash * 397) ^ (parameter != null ? parameter.GetHashCode() : 0);
                    }
                }
                return hash;
            }

        }

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // A null visitor throws ArgumentNullException before any dispatch happens.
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
