/*
 * Records one function call found by the parser, with its name and argument count, so the engine
 * can check it against the function definitions.
 */
using System;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    [Serializable]
    internal class RecognizedFunctionInfo
    {
        public string FunctionName { get; set; }
        public int ArgumentsCount { get; set; }

        public RecognizedFunctionInfo(string funcName, int argsCount)
        {
            FunctionName = funcName;
            ArgumentsCount = argsCount;
        }
    }
}
