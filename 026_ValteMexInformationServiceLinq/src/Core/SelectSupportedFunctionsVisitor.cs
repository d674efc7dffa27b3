/*
 * Walks an expression tree and throws NotSupportedException on any call to a method declared on
 * SwqlFunctions. Every other method call is handed to the base visitor.
 */
using ValteMex.InformationService.Linq.SWQL;
using System;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Core
{
    class SelectSupportedFunctionsVisitor : SwqlTreeVisitor
    {
        protected override Expression VisitMethodCall(MethodCallExpression m)
        {
            // Only methods whose declaring type is exactly SwqlFunctions are rejected, and the
            // error message names the method.
            if (m.Method.DeclaringType == typeof(SwqlFunctions))
            {
                throw new NotSupportedException(String.Format("Method SwqlFunctions." + m.Method.Name + "() is not yet supported in Select clause."));
            }

            return base.VisitMethodCall(m);
        }

        public SelectSupportedFunctionsVisitor()
        {
        }
    }
}
