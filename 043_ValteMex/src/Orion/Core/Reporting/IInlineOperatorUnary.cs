/*
 * Contract for an operator evaluated on a single operand object.
 */
namespace ValteMex.Orion.Core.Reporting
{
    public interface IInlineOperatorUnary
    {
        object Evaluate(object value);
    }
}
