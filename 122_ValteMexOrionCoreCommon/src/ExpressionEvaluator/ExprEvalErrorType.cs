/*
 * Kinds of expression evaluation error; GeneralError is zero, the default value.
 */
namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    public enum ExprEvalErrorType
    {
        GeneralError,
        LexerError,
        ParsingError,
        UnknownVariable,
        UnknownFunction,
        InvalidParametersCount
    }
}
