/*
 * Serves as the base for function-call expression nodes. It stores the function kind and the
 * argument expressions in constructor order, and subclasses read the arguments by position in
 * Evaluate. The checking helpers build their error messages from the subclass's Name. Both Accept
 * overloads hand the node to the visitor's function overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal abstract class BaseFunctionExpression : Expression, IFunctionExpression
    {
        private readonly FunctionExpressionType _functionType;
        /// <summary>
        /// Positions follow the constructor's params order; an entry can be null where a subclass
        /// allows an optional argument.
        /// </summary>
        protected readonly IExpression[] _argumentExpressions;

        public abstract string Name { get; }

        protected BaseFunctionExpression(FunctionExpressionType functionType, TypeInformation targetType, params IExpression[] arguments)
            : base(targetType, ExpressionType.FunctionCall)
        {
            _argumentExpressions = arguments;
            _functionType = functionType;
        }

        /// <summary>
        /// Throws ArgumentNullException for null input; otherwise copies the sequence into a new
        /// array.
        /// </summary>
        static Expression[] GetArray(IEnumerable<Expression> argumentExpressions)
        {
            if (argumentExpressions == null)
            {
                throw new ArgumentNullException("argumentExpressions");
            }
            return argumentExpressions.ToArray();
        }

        public FunctionExpressionType FunctionType { get { return _functionType; } }

        public IEnumerable<IExpression> ArgumentExpressions { get { return _argumentExpressions; } }

        protected void CheckArgumentCount(int expectedCount)
        {
            var actualCount = _argumentExpressions.Length;
            if (actualCount != expectedCount)
            {
                // The message is pluralised to fit the counts, e.g. "X requires 2 arguments, but 1
                // was provided."
                throw new ArgumentException(string.Format("{0} requires {1} {2}, but {3} {4} provided.",
                    Name, expectedCount, expectedCount == 1 ? "argument" : "arguments", actualCount, actualCount == 1 ? "was" : "were"));
            }
        }

        protected void CheckArgumentType(int position, TypeInformation expectedType)
        {
            // position is zero-based and must be below the argument count, or the array index
            // throws; types are compared exactly with !=, not by compatibility.
            var actualType = this._argumentExpressions[position].Type;
            if (actualType != expectedType)
            {
                throw new ArgumentException(string.Format(
                    "Argument {0} to {1} must be {2}, but an expression of type {3} was provided.",
                    position, Name, expectedType, actualType));
            }
        }

        protected void CheckArgumentTypes(params TypeInformation[] expectedTypes)
        {
            // The count is checked first, so the loop below never indexes past the argument array.
            CheckArgumentCount(expectedTypes.Length);
            for (int i = 0; i < expectedTypes.Length; i++)
            {
                CheckArgumentType(i, expectedTypes[i]);
            }
        }

        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
