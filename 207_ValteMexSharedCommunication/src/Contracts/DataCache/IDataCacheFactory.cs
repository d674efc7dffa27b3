using System;

namespace ValteMex.SharedCommunication.Contracts.DataCache
{
    /// <summary>
    /// Caches created under the same name and type share their value.
    /// </summary>
    public interface IDataCacheFactory
    {
        IDataCache<T> CreateCache<T>(string name, TimeSpan timeToLive);
    }
}
