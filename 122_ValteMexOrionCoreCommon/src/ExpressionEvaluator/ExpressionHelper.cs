/*
 * Builds LINQ expression nodes for the tree walker. Function calls are looked up in an
 * IFunctionsDefinition, checked against their argument limits and turned into invocations of the
 * function's stored expression. Variables become either constants whose values are read from a
 * convertor when the node is built, or dictionary reads against a lambda parameter whose values
 * are taken at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    internal class ExpressionHelper
    {
        /// <summary>
        /// Limits are inclusive. The message is the default resource text, a space, then a
        /// formatted detail that names the function and the violated limit.
        /// </summary>
        private static void CheckFunctionParameters(FunctionInfo funcInfo, int argumentsCount)
        {
            if (argumentsCount < funcInfo.MinParametersCount)
            {
                throw new EvaluationException(Resources.LIBCODE_ZT0_5 + " " + string.Format(Resources.LIBCODE_ZT0_6, funcInfo.FunctionName, funcInfo.MinParametersCount));
            }
            if (argumentsCount > funcInfo.MaxParametersCount)
            {
                throw new EvaluationException(Resources.LIBCODE_ZT0_5 + " " + string.Format(Resources.LIBCODE_ZT0_7, funcInfo.FunctionName, funcInfo.MaxParametersCount));
            }
        }

        private static Expression GetFunctionExpressionInternal(FunctionInfo funcInfo, IEnumerable<Expression> arguments)
        {
            CheckFunctionParameters(funcInfo, arguments.Count());
            // A MaxParametersCount of Int32.MaxValue marks a variadic function. Its arguments are
            // packed into one double[] argument, so each argument must be a double expression; any
            // other function gets its arguments positionally.
            if (funcInfo.MaxParametersCount == Int32.MaxValue)
            {
                NewArrayExpression parms = Expression.NewArrayInit(typeof(double), arguments);
                return Expression.Invoke(funcInfo.FuncExpression, parms);
            }
            return Expression.Invoke(funcInfo.FuncExpression, arguments);
        }

        public static Expression GetFunctionExpression(string funcName, IEnumerable<Expression> arguments, IFunctionsDefinition functions)
        {
            // get functions
            FunctionInfo functionInf = functions.GetFunction(funcName);

            // An unknown function name fails here with ArgumentOutOfRangeException.
            if (functionInf == null)
            {
                throw new ArgumentOutOfRangeException("Unknown function: " + funcName);
            }

            return GetFunctionExpressionInternal(functionInf, arguments);
        }

        public static Expression GetVariableExpression(string variableName, Func<string, Variable> variableConvertor)
        {
            if (variableConvertor == null)
            {
                throw new ArgumentNullException("variableConvertor");
            }

            // The value is read once and embedded as a constant of variable.Type, so later changes
            // to the variable do not reach the compiled code.
            var variable = variableConvertor(variableName);
            return Expression.Constant(variable.Value, variable.Type);
        }

        public static Expression GetDynamicVariableExpression(string variableName, ParameterExpression dictParameter, Func<string, Variable> variableConvertor)
        {
            if (variableConvertor == null)
            {
                throw new ArgumentNullException("variableConvertor");
            }

            // The convertor supplies only Name and Type. The generated code reads
            // dictParameter[Name].Value at run time and casts it to Type, so the key used is the
            // variable's Name, not variableName.
            var variableObject = variableConvertor(variableName);
            ConstantExpression key = Expression.Constant(variableObject.Name, typeof(string));

            return Expression.Convert(Expression.Property(Expression.Property(dictParameter, "Item", key), "Value"), variableObject.Type);
        }
    }
}
