using System;
using System.Collections.Generic;

namespace ValteMex.ServiceDirectory.LocalCache
{
    /// <summary>
    /// Local copy of the directory entries: the Service Directory writes it, clients query it.
    /// </summary>
    public interface IServiceDirectoryLocalCache
    {
        IEnumerable<ServiceDirectoryEntry> Query(string serviceId, string serviceLogicalInstanceId, IReadOnlyDictionary<string, object> serviceInstancePropertyFilters);

        /// <summary>
        /// Replaces the entries of each server / service / logical instance named in <paramref name="entries"/>.
        /// </summary>
        void Register(IEnumerable<ServiceDirectoryEntry> entries);

        /// <summary>
        /// Removes a service instance; a null server ID removes it on every server.
        /// </summary>
        void Unregister(string serviceId, string serviceLogicalInstanceId, string serverId);

        void Reset(IEnumerable<ServiceDirectoryEntry> entries);

        event EventHandler Changed;
    }
}
