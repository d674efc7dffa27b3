/*
 * Contract for an operator evaluated over an array of operands.
 */
namespace ValteMex.Orion.Core.Reporting
{
    public interface IInlineOperatorNary
    {
        object Evaluate(object[] values);
    }
}
