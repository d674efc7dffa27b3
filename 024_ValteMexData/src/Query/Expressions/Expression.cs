using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    // Expressions that evaluate to a value that can occur
    // in the select list, the predicates, the group clause or the order by
    // Student Scalar
    // Scalar + Scalar
    // OrderDate
    // Scalar = Scalar
    internal abstract class Expression : IExpression
    {
        /// <summary>
        /// The base type of every query expression; each node carries its result type and node
        /// kind.
        /// </summary>
        public abstract object Evaluate(IToople tuple);

        public T Evaluate<T>(IToople tuple)
        {
            // The typed overload converts the untyped result with TypeHelper, so a failed
            // conversion surfaces here.
            return (T)TypeHelper.ChangeType(Evaluate(tuple), typeof(T));
        }

        public abstract T Accept<T>(IQueryExpressionVisitor<T> visitor);
        public abstract void Accept(IQueryExpressionVisitor visitor);

        private readonly TypeInformation type;
        private readonly ExpressionType expressionType;

        protected Expression(TypeInformation type, ExpressionType expressionType)
        {
            this.type = type;
            this.expressionType = expressionType;
        }

        public TypeInformation Type
        {
            get { return type; }
        }

        public ExpressionType ExpressionType
        {
            get { return expressionType; }
        }
    }
}
