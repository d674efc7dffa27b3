namespace ValteMex.Data.SWQL
{
    public interface IWithSchemaOnlyClause : IWithClause
    {
    }
}
