/*
 * The two ways an ILogicalExpression can join its operands.
 */
namespace ValteMex.Data.Query.Expressions
{
    public enum LogicalConnector
    {
        And,
        Or,
    }
}
