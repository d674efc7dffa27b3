/*
 * Declares the handle for an asynchronous connection open, together with async-capable reader and
 * record interfaces layered over IDataReader and IDataRecord.
 */
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Client
{
    [BehaviorAPI("IConnectionOpen")]
    public interface IConnectionOpen<out TDbConnection>
        where TDbConnection : class, IDbConnection
    {
        Task OpenTask { get; }
        IConnection<TDbConnection> GetConnection();
        void Complete();
    }
    public interface IDataReaderAsync : IDataRecordAsync, IDataReader
    {
        #region IDataReader
        /// <summary>
        /// The defaulted tokens let callers of these asynchronous members leave out cancellation.
        /// </summary>
        Task<bool> ReadAsync(CancellationToken cancel = default);
        Task<bool> NextResultAsync(CancellationToken cancel = default);
        #endregion IDataReader
    }
    public interface IDataRecordAsync : IDataRecord
    {
        #region IDataRecord
        Task<bool> IsDBNullAsync(int ordinal, CancellationToken cancel = default);
        Task<T> GetFieldValueAsync<T>(int ordinal, CancellationToken cancel = default);
        #endregion IDataRecord
    }
}
