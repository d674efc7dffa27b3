namespace ValteMex.Database.TimeSeries.Contracts
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents database schema audit.
    /// </summary>
    public interface ISchemaManager
    {
        /// <summary>
        /// Executes database schema changes defined within <paramref name="onUpdate"/>.
        /// </summary>
        /// <param name="onUpdate">Callback to use <see cref="SchemaManagerContextBase"/> for schedule changes.</param>
        /// <param name="cancellation">Optional. CancellationToken to cancel an operation.</param>
        /// <returns>A task representing the asynchronous update.</returns>
        Task UpdateSchemaAsync(Action<SchemaManagerContextBase> onUpdate, CancellationToken cancellation = default);

        /// <summary>
        /// Executes database schema changes defined within <paramref name="onUpdate"/>.
        /// </summary>
        /// <param name="onUpdate">Callback to use <see cref="SchemaManagerContextBase"/> for schedule changes.</param>
        void UpdateSchema(Action<SchemaManagerContextBase> onUpdate);
    }
}
