namespace ValteMex.Data.Query
{
    /// <summary>
    /// Represents result of the query
    /// </summary>
    public interface IQueryResult
    {
        /// <summary>
        /// Returns IQueryResultReader, which enables retrieval of query results
        /// </summary>
        IQueryResultReader GetReader();
    }
}
