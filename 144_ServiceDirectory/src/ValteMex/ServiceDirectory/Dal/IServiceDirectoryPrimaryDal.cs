/*
 * Defines the primary store that the directory treats as the source of truth: it inserts or
 * deletes one instance's endpoint entries for a server, and reads back either every entry or only
 * those matching given headers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValteMex.ServiceDirectory.Contract;
using ValteMex.ServiceDirectory.LocalCache;

namespace ValteMex.ServiceDirectory.Dal
{
    public interface IServiceDirectoryPrimaryDal
    {
        Task InsertServiceEntriesAsync(string serviceId, string serviceLogicalInstanceId, string serverId, Version serviceInstanceVersion, IEnumerable<ServiceEndpointDescriptor> serviceConnectionDescriptors);

        Task DeleteServiceEntriesAsync(string serviceId, string serviceLogicalInstanceId, string serverId);

        Task<IEnumerable<ServiceDirectoryEntry>> GetServiceEntriesAsync();

        Task<IEnumerable<ServiceDirectoryEntry>> GetFilteredServiceEntriesAsync(IReadOnlyCollection<ServiceDirectoryEntryHeader> entriesFilter);
    }
}
