namespace ValteMex.InformationService.Linq.SWQL
{
    /// <summary>
    /// Select is 0, so a default ClauseType is Select.
    /// </summary>
    public enum ClauseType
    {
        /// <summary>
        /// Constant with "Select" value.
        /// </summary>
        Select = 0,
        /// <summary>
        /// Constant with "Columns" value.
        /// </summary>
        Columns,
        /// <summary>
        /// Constant with "Source-Entity" value.
        /// </summary>
        SourceEntity,
        /// <summary>
        /// Constant with "Where" value.
        /// </summary>
        Where,
        /// <summary>
        /// Constant with "Join" value.
        /// </summary>
        Join,
        /// <summary>
        /// Constant with "OrderBy" value.
        /// </summary>
        OrderBy,
        /// <summary>
        /// Constant with "GroupBy" value.
        /// </summary>
        GroupBy,
        /// <summary>
        /// Constant with "Rows" value.
        /// </summary>
        WithRows
    }

    /// <summary>
    /// No values are given, so CrossJoin is 0 and is the default JoinType.
    /// </summary>
    public enum JoinType
    {
        /// <summary>
        /// Constant with "Cross-Join" value.
        /// </summary>
        CrossJoin,
        /// <summary>
        /// Constant with "Inner-Join" value.
        /// </summary>
        InnerJoin,
        /// <summary>
        /// Constant with "Outer-Join" value.
        /// </summary>
        OuterJoin,
        /// <summary>
        /// Constant with "Left-Join" value.
        /// </summary>
        LeftJoin
    }

    /// <summary>
    /// Ascending is 0, so a default OrderType sorts ascending.
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// Constant with "Asc" value.
        /// </summary>
        Ascending,
        /// <summary>
        /// Constant with "Desc" value.
        /// </summary>
        Descending
    }
}
