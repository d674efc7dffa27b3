/*
 * Operators carried with each value in UpdateData tuples: Set, Or, OrNot, And, AndNot.
 */
namespace ValteMex.Netflow.FastBit.Contract
{
    public enum FastbitUpdateOperator
    {
        Set, Or, OrNot, And, AndNot
    }
}
