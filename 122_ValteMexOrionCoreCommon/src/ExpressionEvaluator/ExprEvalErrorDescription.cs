/*
 * One reported problem in an expression; CharPosition is -1 where the engine adds errors that have
 * no source position.
 */
using System;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    [Serializable]
    public class ExprEvalErrorDescription
    {
        public int CharPosition { get; set; }
        public string InvalidText { get; set; }
        public ExprEvalErrorType Type { get; set; }
        public string Message { get; set; }
    }
}
