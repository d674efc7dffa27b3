/*
 * Query node naming a field by a string alone, with no property reference attached.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IFieldExpression : IExpression
    {
        string FieldName { get; } 
    }
}
