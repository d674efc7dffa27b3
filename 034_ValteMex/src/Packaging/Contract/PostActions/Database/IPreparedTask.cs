namespace ValteMex.Packaging.Contract.PostActions.Database
{
    /// <summary>
    /// A singleton <see cref="IDatabaseExecutor"/> task.
    /// </summary>
    public interface IPreparedTask
    {
        /// <summary>
        /// The package name to which this prepared database task belongs.
        /// </summary>
        PackageID Package { get; }

        /// <summary>
        /// Gets the after action SQL script.
        /// </summary>
        string AfterActionSqlScript { get; }

        /// <summary>
        /// Gets the install action SQL script.
        /// </summary>
        string InstallActionSqlScript { get; }

        /// <summary>
        /// Gets the before action SQL script.
        /// </summary>
        string BeforeActionSqlScript { get; }

        /// <summary>
        /// Gets the uninstall action SQL script.
        /// </summary>
        string UninstallActionSqlScript { get; }
    }
}
