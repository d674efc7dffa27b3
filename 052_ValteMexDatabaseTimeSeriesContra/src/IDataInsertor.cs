namespace ValteMex.Database.TimeSeries.Contracts
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Inserts time series data to storage.
    /// </summary>
    public interface IDataInsertor
    {
        /// <summary>
        /// Inserts data to storage.
        /// </summary>
        /// <param name="tableName">Target table.</param>
        /// <param name="columnNames">Key and metric names of the data to insert.</param>
        /// <param name="data">Data, must be in the same order as <paramref name="columnNames"/>.</param>
        /// <param name="cancellation">Optional. CancellationToken to cancel an operation.</param>
        /// <returns>A task representing the asynchronous update.</returns>
        Task InsertDataAsync(string tableName, IReadOnlyList<string> columnNames, IEnumerable<IReadOnlyList<object>> data, CancellationToken cancellation = default);

        /// <summary>
        /// Inserts data to storage.
        /// </summary>
        /// <param name="tableName">Target table.</param>
        /// <param name="columnNames">Key and metric names of the data to insert.</param>
        /// <param name="data">Data, must be in the same order as <paramref name="columnNames"/>.</param>
        void InsertData(string tableName, IReadOnlyList<string> columnNames, IEnumerable<IReadOnlyList<object>> data);
    }
}
