/*
 * Internal contract: turns a string into an operand and checks operands together.
 */
namespace ValteMex.Interfaces.Discovery.Expressions
{
    internal interface IOperator
    {
        IOperand ConvertValue(string value);
        bool Validate(IOperand o, IOperand value);
    }
}
