/*
 * Binary node joining two conditions with And or Or, as chosen by Connector.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface ILogicalExpression : IBinaryExpression, IExpression
    {
        LogicalConnector Connector { get; }
    }
}
