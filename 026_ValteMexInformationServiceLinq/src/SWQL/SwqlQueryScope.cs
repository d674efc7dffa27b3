namespace ValteMex.InformationService.Linq.SWQL
{
    /// <summary>
    /// Tells the translator which part of the statement a lambda is being written into, so one
    /// expression can become either a column list or a condition.
    /// </summary>
    public enum SwqlQueryScope
    {
        /// <summary>
        /// Translating lambda-expression into SWQL statement.
        /// </summary>
        Statement,
        /// <summary>
        /// Translating lambda-expressioN into list of columns in Select clause in SWQL.
        /// </summary>
        SelectColumns,
        /// <summary>
        /// Translating lambda-expression into conditions in Where clause in SWQL.
        /// </summary>
        WhereCondition,
        /// <summary>
        /// Translating lambda-expression into conditions or list of columns in Join clause in SWQL.
        /// </summary>
        JoinCondition,
        /// <summary>
        /// Translating lambda-expression into list of columns in Order By clause in SWQL.
        /// </summary>
        OrderByColumns,
        /// <summary>
        /// Translating lambda-expression into list of columns in Group By clause in SWQL.
        /// </summary>
        GroupByColumns
    }
}
