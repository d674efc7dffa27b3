namespace ValteMex.Data.Query.Expressions
{
    public interface IIsAExpression : IBinaryExpression
    {
    }
}
