namespace ValteMex.Data.Query.Expressions
{
    public interface INullExpression : IExpression
    {
    }
}
