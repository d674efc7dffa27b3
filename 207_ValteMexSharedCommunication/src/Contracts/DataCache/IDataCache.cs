using System;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.SharedCommunication.Contracts.DataCache
{
    /// <summary>
    /// One named value kept for its time to live.
    /// </summary>
    public interface IDataCache<T>
    {
        /// <summary>
        /// Returns the kept value while it lives; otherwise gets it from <paramref name="getData"/>
        /// and keeps it.
        /// </summary>
        Task<T> GetDataAsync(Func<Task<T>> getData, CancellationToken cancellationToken = default(CancellationToken));

        Task SetDataAsync(T data);
    }
}
