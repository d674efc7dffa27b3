/*
 * Defines a fixed table of numeric functions and constants and looks entries up by name without
 * regard to case. Each entry pairs a name and argument-count bounds with a LINQ expression for its
 * body, plus display text. The expression tree walker passes each parsed function name, its
 * argument expressions and a functions definition to a helper that builds the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions
{
    [Serializable]
    public class FunctionInfo
    {
        public string FunctionName { get; set; }
        public int MinParametersCount { get; set; }
        public int MaxParametersCount { get; set; }
        /// <summary>
        /// Body as a lambda over doubles; its parameter count equals the entry's maximum argument
        /// count, e.g. two for Pow and none for PI.
        /// </summary>
        public Expression FuncExpression { get; set; }
        public string Description { get; set; }
        public string FunctionStub { get; set; }
        public string Category { get; set; }
    }

    public class MathFunctionsDefinition : IFunctionsDefinition
    {
        /// <summary>
        /// Truncate scales by ten to the digits before cutting toward zero: Truncate(3.14159, 2)
        /// gives 314.159, truncated to 314, then divided by 100 to 3.14. Round converts digits with
        /// Convert.ToInt32, and Math.Round rounds midpoints to even, so Round(0.125, 2) gives 0.12.
        /// </summary>
        private readonly List<FunctionInfo> _functions = new List<FunctionInfo>
        {
            new FunctionInfo
            {
                FunctionName = "E",
                MinParametersCount = 0,
                MaxParametersCount = 0,
                FunctionStub = "E()",
                Category = "Constants",
                FuncExpression = () => Math.E
            },
            new FunctionInfo
            {
                FunctionName = "PI",
                MinParametersCount = 0,
                MaxParametersCount = 0,
                FunctionStub = "PI()",
                Category = "Constants",
                FuncExpression = () => Math.PI
            },
            new FunctionInfo
            {
                FunctionName = "Truncate",
                MinParametersCount = 1,
                MaxParametersCount = 2,
                FunctionStub = "Truncate(<value>, <digits>)",
                Category = "Math",
                FuncExpression = (Expression<Func<double, double, double>>) ((arg1, arg2) => Math.Truncate(arg1 * Math.Pow(10, arg2)) / Math.Pow(10, arg2))
            },
            new FunctionInfo
            {
                FunctionName = "Round",
                MinParametersCount = 2,
                MaxParametersCount = 2,
                FunctionStub = "Round(<value>, <digits>)",
                Category = "Math",
                FuncExpression = (Expression<Func<double, double, double>>) ((arg1, arg2) => Math.Round(arg1, Convert.ToInt32(arg2)))
            },
            new FunctionInfo
            {
                FunctionName = "Sqrt",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "Sqrt(<value>)",
                Category = "Math",
                FuncExpression = (Expression<Func<double, double>>) (arg => Math.Sqrt(arg))
            },
            new FunctionInfo
            {
                FunctionName = "Pow",
                MinParametersCount = 2,
                MaxParametersCount = 2,
                FunctionStub = "Pow(<value>, <power>)",
                Category = "Math",
                FuncExpression = (Expression<Func<double, double, double>>) ((arg1, arg2) => Math.Pow(arg1, arg2))
            }
        };

        public IEnumerable<FunctionInfo> PredefinedFunctions { get { return _functions; } }

        public FunctionInfo GetFunction(string name)
        {
            // Returns null when no entry matches, including for a null name; "pi" and "PI" find
            // the same entry.
            return _functions.FirstOrDefault(f => f.FunctionName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
