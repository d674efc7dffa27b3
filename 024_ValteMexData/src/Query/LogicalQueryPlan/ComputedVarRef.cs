/*
 * Describes a variable reference of kind Computed whose value comes from an SWQL expression rather
 * than a stored column; the expression is required, kept as given, and also serves as the text
 * form.
 */
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using QualifiedName = ValteMex.Data.Utility.QualifiedName;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// Represents a reference to a computed column
    /// </summary>
    internal class ComputedVarRef : VarRef
    {
        private readonly SwqlExpression expression;

        /// <summary>
        /// Type information comes from the caller rather than from propertyRef.
        /// </summary>
        internal ComputedVarRef(IPropertyReference propertyRef, QualifiedName name, SwqlExpression expression, TypeInformation typeInformation)
            : base(name, VarRefKind.Computed, typeInformation, propertyRef)
        {
            ArgumentCheck.NotNull(expression, "expression");
            this.expression = expression;
        }

        internal SwqlExpression Expression
        {
            get
            {
                return expression;
            }
        }

        public override string ToString()
        {
            return expression.ToString();
        }
    }
}
