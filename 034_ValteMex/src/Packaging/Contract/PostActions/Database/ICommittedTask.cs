namespace ValteMex.Packaging.Contract.PostActions.Database
{
    using System;

    /// <summary>
    /// A singleton <see cref="IDatabaseExecutor"/> task that has been committed since last uninstall action.
    /// </summary>
    public interface ICommittedTask
    {
        /// <summary>
        /// Gets a unique identifier for this committed task.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Gets the <see cref="PackageID"/> of the package that this task applies for.
        /// </summary>
        PackageID Package { get; }

        /// <summary>
        /// Sequence number of this committed task.
        /// </summary>
        int Order { get; }

        /// <summary>
        /// Gets the SQL script for this committed task.
        /// </summary>
        string BeforeActionSqlScript { get; }

        /// <summary>
        /// Gets the uninstall action SQL script.
        /// </summary>
        string UninstallActionSqlScript { get; }
    }
}
