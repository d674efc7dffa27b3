/*
 * Enumerates And and Or, with And as the zero default value.
 */
namespace ValteMex.Netflow.FastBit.Client.Querying
{
    public enum WhereOperator
    {
        And = 0,
        Or
    }
}
