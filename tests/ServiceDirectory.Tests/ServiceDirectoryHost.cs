using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using ValteMex.ServiceDirectory;
using ValteMex.ServiceDirectory.Contract;
using ValteMex.ServiceDirectory.Dal;
using ValteMex.ServiceDirectory.LocalCache;
using ValteMex.ServiceDirectory.LocalCache.Dal;

namespace ServiceDirectory.Tests
{
    /// <summary>
    /// The Service Directory with an in-memory primary store, its local cache a JSON file in the given folder.
    /// Its contract has Task-based operations, which Mono's WCF can neither serve nor call ("Task`1 cannot be
    /// serialized"), so clients use it in-process; WCF over net.tcp is carried with synchronous contracts only.
    /// </summary>
    internal sealed class ServiceDirectoryHost : IDisposable
    {
        // Test assemblies that run at once share the product's cache folder: one host at a time.
        private readonly IDisposable folderLock;

        public ServiceDirectoryHost(string cacheFolder)
        {
            folderLock = Shared.MachineFileLock.Take(cacheFolder, "serviceDirectory.test.lock");
            Directory = new ValteMex.ServiceDirectory.ServiceDirectory(new MemoryPrimaryDal(),
                new ServiceDirectoryLocalCache(new JsonServiceDirectoryLocalCacheDal(cacheFolder, "serviceDirectory.json", false)),
                new ServerInfo(), new NoUpdates(), new Settings());
        }

        public ValteMex.ServiceDirectory.ServiceDirectory Directory { get; }

        /// <summary>
        /// The binding the client side builds for a net.tcp descriptor without security, less the
        /// transaction flow element that Mono refuses ("Mono does not support DTC").
        /// </summary>
        public static Binding PlainNetTcpBinding() =>
            new CustomBinding(new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement());

        /// <summary>
        /// Channel factory decorator that drops the transaction flow element from the client binding under Mono.
        /// </summary>
        public static void WithoutTransactionFlow(ChannelFactory channelFactory)
        {
            ((CustomBinding)channelFactory.Endpoint.Binding).Elements.Remove<TransactionFlowBindingElement>();
        }

        public void Dispose()
        {
            Directory.Dispose();
            folderLock.Dispose();
        }

        private sealed class MemoryPrimaryDal : IServiceDirectoryPrimaryDal
        {
            private readonly List<ServiceDirectoryEntry> entries = new List<ServiceDirectoryEntry>();

            public Task InsertServiceEntriesAsync(string serviceId, string serviceLogicalInstanceId, string serverId, Version serviceInstanceVersion, IEnumerable<ServiceEndpointDescriptor> serviceConnectionDescriptors)
            {
                lock (entries)
                {
                    entries.RemoveAll(e => e.ServiceId == serviceId && e.ServiceLogicalInstanceId == serviceLogicalInstanceId && e.ServerId == serverId);
                    entries.AddRange(serviceConnectionDescriptors.Select(d => new ServiceDirectoryEntry
                    {
                        ServerId = serverId, ServiceId = serviceId, ServiceLogicalInstanceId = serviceLogicalInstanceId, ServiceInstanceVersion = serviceInstanceVersion,
                        ServiceEndpointProperties = d.ServiceEndpointProperties, ConnectionType = d.ConnectionType, ConnectionProperties = d.ConnectionProperties
                    }));
                }
                return Task.CompletedTask;
            }

            public Task DeleteServiceEntriesAsync(string serviceId, string serviceLogicalInstanceId, string serverId)
            {
                lock (entries)
                {
                    entries.RemoveAll(e => e.ServiceId == serviceId && e.ServiceLogicalInstanceId == serviceLogicalInstanceId && e.ServerId == serverId);
                }
                return Task.CompletedTask;
            }

            public Task<IEnumerable<ServiceDirectoryEntry>> GetServiceEntriesAsync()
            {
                lock (entries)
                {
                    return Task.FromResult<IEnumerable<ServiceDirectoryEntry>>(entries.ToList());
                }
            }

            public Task<IEnumerable<ServiceDirectoryEntry>> GetFilteredServiceEntriesAsync(IReadOnlyCollection<ServiceDirectoryEntryHeader> entriesFilter)
            {
                lock (entries)
                {
                    return Task.FromResult<IEnumerable<ServiceDirectoryEntry>>(entries
                        .Where(e => entriesFilter.Contains(new ServiceDirectoryEntryHeader(e.ServerId, e.ServiceId, e.ServiceLogicalInstanceId))).ToList());
                }
            }
        }

        private sealed class ServerInfo : IServerInfoProvider
        {
            public string CurrentServerId => "1";
            public string CurrentServerType => "Primary";
        }

        private sealed class NoUpdates : IServiceDirectoryUpdate
        {
            public event EventHandler<DirectoryUpdateEventArgs> UpdateReceived { add { } remove { } }
        }

        private sealed class Settings : IServiceDirectorySettings
        {
            public TimeSpan CacheUpdateDelay => TimeSpan.FromMilliseconds(50);
        }
    }
}
