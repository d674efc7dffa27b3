/*
 * Contract for a two-operand operator, with a separate invariant evaluation.
 */
namespace ValteMex.Orion.Core.Reporting
{
    public interface IInlineOperatorBinary
    {
        object Evaluate(object left, object right);

        object EvaluateInvariant(object left, object right);
    }
}
