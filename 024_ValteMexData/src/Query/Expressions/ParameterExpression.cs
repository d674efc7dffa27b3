/*
 * Represents a named query parameter, written as @name. The constructor rejects a null or empty
 * name with ArgumentNullException. Evaluate ignores the tuple and looks the name up in the current
 * QueryExecutionContext's parameters on every call, so the value comes from the execution in
 * progress rather than from construction.
 */
#region Using Directives

using System;
using System.Diagnostics;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal class ParameterExpression : Expression, IParameterExpression
    {
        public string Name { get; private set; }

        public ParameterExpression(string name, Utility.TypeInformation type)
            : base(type, ExpressionType.Parameter)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            this.Name = name;
        }

        public override object Evaluate(IToople tuple)
        {
            return QueryExecutionContext.Current.Parameters[this.Name];
        }

        [DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        [DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            return "@" + this.Name;
        }
    }
}
