/*
 * Builds a Selector from a VarRef by choosing the expression kind that matches the reference. A
 * column reference becomes a column read, and a computed reference is compiled through the
 * function registry. A set-operation reference becomes a named field read.
 */
using System;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal sealed class SelectorFactory
    {
        /// <summary>
        /// A private constructor leaves only the static factory method usable.
        /// </summary>
        private SelectorFactory()
        {
        }

        internal static Selector MakeSelector(VarRef varRef, IFunctionRegistry functionRegistry)
        {
            ArgumentCheck.NotNull(varRef, nameof(varRef));
            ArgumentCheck.NotNull(functionRegistry, nameof(functionRegistry));

            return MakeSelectorInternal(varRef, functionRegistry);
        }

        private static Selector MakeSelectorInternal(VarRef varRef, IFunctionRegistry functionRegistry)
        {
            // Each cast assumes Kind matches the runtime VarRef subtype; a mismatch throws
            // InvalidCastException.
            switch (varRef.Kind)
            {
                case VarRefKind.Column:
                	var columnExpr = new ColumnExpression(((ColumnVarRef) varRef).Column, varRef.TypeInformation);
					return new Selector(varRef, columnExpr);
			
				case VarRefKind.Computed:
                	var expr = ExpressionFactory.MakeExpression(((ComputedVarRef) varRef).Expression, functionRegistry);
					return new Selector(varRef, expr);
			
				case VarRefKind.SetOp:
					var fieldExpr = new FieldExpression(varRef.FullName, varRef.TypeInformation);
					return new Selector(varRef, fieldExpr);
            }

            // Any kind outside the three cases reaches here and throws InvalidOperationException
            // naming the kind.
            throw new InvalidOperationException(string.Format("Unsupported var ref kind {0}", varRef.Kind));
        }
    }
}
