namespace ValteMex.Packaging.Contract.PostActions.Database
{
    /// <summary>
    /// Interface to provide method for execution of SQL scripts.
    /// </summary>
    public interface IDatabaseExecutor
    {
        /// <summary>
        /// Method for execution of SIngle sql script.
        /// </summary>
        void ExecuteSQL(string text);
    }
}
