namespace ValteMex.Data.SWQL
{
    public interface IWithAllFeaturesClause : IWithClause
    {
    }
}
