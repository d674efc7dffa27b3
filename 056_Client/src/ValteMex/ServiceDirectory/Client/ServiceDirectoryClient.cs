/*
 * Translates between the caller's connection descriptors and the flat, string-keyed property form
 * the service directory stores, and forwards cache change notifications. RegisterAsync serializes
 * each connection descriptor into two connection properties, its assembly-qualified type name and
 * its JSON, before handing the entries to the service directory. QueryAsync reads only from the
 * local cache and uses FromProperties to rebuild each descriptor from those two properties. The
 * constructor subscribes to the cache's Changed event and Dispose unsubscribes, so notifications
 * are relayed only between those calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValteMex.Logging;
using ProtoEndpointDescriptor = ValteMex.ServiceDirectory.Client.Contract.ServiceEndpointDescriptor;
using ContractEndpointDescriptor = ValteMex.ServiceDirectory.Contract.ServiceEndpointDescriptor;
using ValteMex.ServiceDirectory.Contract;
using ValteMex.ServiceDirectory.Client.Contract;
using ValteMex.ServiceDirectory.LocalCache;
using Newtonsoft.Json;

namespace ValteMex.ServiceDirectory.Client
{
    /// <summary>
    /// Client to interact with the Service Directory component.
    /// </summary>
    public sealed class ServiceDirectoryClient : IServiceDirectoryClient, IDisposable
    {
        /// <summary>
        /// Together with the next key, this names the pair of connection properties written by
        /// RegisterAsync and required by FromProperties; renaming either breaks reading entries
        /// already registered under the old name.
        /// </summary>
        private const string SerializationTypeKey = "Type";
        private const string SerializationDescriptionKey = "Descriptor";
        private static readonly Log Log = new Log();
        private readonly IServiceDirectory serviceDirectory;
        private readonly IServiceDirectoryLocalCache localCache;

        /// <summary>
        /// Returns a <see cref="IServiceDirectoryClient"/> instance.
        /// </summary>
        /// <param name="serviceDirectory"><see cref="IServiceDirectory"/> instance to be used for node resolution.</param>
        /// <param name="localCache">Instance of the local cache which provides the state which is used for query requests.</param>
        public ServiceDirectoryClient(IServiceDirectory serviceDirectory, IServiceDirectoryLocalCache localCache)
        {
            this.serviceDirectory = serviceDirectory ?? throw new ArgumentNullException(nameof(serviceDirectory));
            this.localCache = localCache ?? throw new ArgumentNullException(nameof(localCache));
            // The cache holds this handler, and with it a reference to the client, until Dispose
            // removes it.
            this.localCache.Changed += LocalCacheChanged;
            Log.Info("Service Directory client initialized.");
        }

        /// <inheritdoc />
        public event EventHandler Changed;

        /// <inheritdoc />
        public void Dispose()
        {
            // Clearing the event drops every subscriber at once; neither injected dependency is
            // disposed, so the caller keeps ownership of both.
            Changed = null;
            this.localCache.Changed -= LocalCacheChanged;
            Log.Info("Service Directory client disposed.");
        }

        /// <inheritdoc />
        public async Task RegisterAsync(string serviceId, string serviceLogicalInstanceId, Version serviceInstanceVersion, IEnumerable<ProtoEndpointDescriptor> serviceEndpointDescriptors)
        {
            // For a descriptor of type T, the stored properties become Type = T's
            // assembly-qualified name and Descriptor = T serialized to JSON. A null
            // ServiceEndpointProperties stays null, but a null ConnectionDescriptor throws here.
            // ToList runs every serialization before the directory is called, so a failure sends
            // nothing.
            List<ContractEndpointDescriptor> descriptors = serviceEndpointDescriptors
                .Select(
                    descriptor => new ContractEndpointDescriptor
                    {
                        // We need to copy the contents of serviceEndpointProperties. Since that is an IReadOnlyDictionary we do not have
                        // a ToDictionary method but IDictionary so we need to work around that by converting to IEnumerable of KeyValuePair.
                        ServiceEndpointProperties = descriptor.ServiceEndpointProperties?
                            .Select(kv => kv)
                            .ToDictionary(kv => kv.Key, kv => kv.Value),
                        ConnectionType = descriptor.ConnectionDescriptor.ConnectionType,
                        ConnectionProperties = new Dictionary<string, object>
                        {
                            [SerializationTypeKey] = descriptor.ConnectionDescriptor.GetType().AssemblyQualifiedName,
                            [SerializationDescriptionKey] = JsonConvert.SerializeObject(descriptor.ConnectionDescriptor)
                        }
                    })
                .ToList();

            await this.serviceDirectory.RegisterAsync(serviceId, serviceLogicalInstanceId, serviceInstanceVersion, descriptors)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task UnregisterAsync(string serviceId, string serviceLogicalInstanceId)
        {
            await this.serviceDirectory.UnregisterAsync(serviceId, serviceLogicalInstanceId).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public Task<IEnumerable<QueryResult>> QueryAsync(string serviceId, string serviceLogicalInstanceId, IReadOnlyDictionary<string, object> serviceInstancePropertyFilters = null)
        {
            // Query is called as soon as QueryAsync runs, but the projection below is deferred, so
            // FromProperties runs, and can throw, only when the caller enumerates the result, not
            // when the task is awaited.
            IEnumerable<ServiceDirectoryEntry> localCacheQuery =
                this.localCache.Query(serviceId, serviceLogicalInstanceId, serviceInstancePropertyFilters);

            // A null query result is treated as no matches. The anonymous pair keeps each entry
            // together with its rebuilt descriptor for the QueryResult constructor.
            return Task.FromResult(
                (localCacheQuery ?? Enumerable.Empty<ServiceDirectoryEntry>())
                    .Select(queryResult => new
                    {
                        queryResult,
                        connectionInformation = this.FromProperties(queryResult),
                    })
                    .Select(y => new QueryResult(
                        y.queryResult.ServiceId,
                        y.queryResult.ServiceLogicalInstanceId,
                        y.queryResult.ServiceInstanceVersion,
                        y.queryResult.ServiceEndpointProperties,
                        y.connectionInformation)));
        }

        /// <summary>
        /// Reverses the encoding done in RegisterAsync. Any entry it cannot decode throws
        /// InvalidOperationException rather than being skipped, so a single bad entry fails the
        /// whole enumeration.
        /// </summary>
        private IConnectionDescriptor FromProperties(ServiceDirectoryEntry queryResult)
        {
            object connectionTypeObject;
            var hasType = queryResult.ConnectionProperties.TryGetValue(SerializationTypeKey, out connectionTypeObject);
            
            object connectionDescriptorObject;
            var hasDescriptor = queryResult.ConnectionProperties.TryGetValue(SerializationDescriptionKey, out connectionDescriptorObject);

            // Both keys must be present; an entry with only one of them takes the else branch,
            // just as one with neither does.
            if (hasType && hasDescriptor)
            {
                try
                {
                    // Deserialize connection information
                    Type connectionDescriptorType = Type.GetType((string)connectionTypeObject);
                    // Type.GetType returns null for a name it cannot resolve. Abstract types and
                    // types that do not implement IConnectionDescriptor are also rejected before
                    // any JSON is read. This throw happens inside the try, so the catch below
                    // wraps it with the entry's identifiers.
                    if (connectionDescriptorType == null
                        || connectionDescriptorType.IsAbstract
                        || !typeof(IConnectionDescriptor).IsAssignableFrom(connectionDescriptorType))
                    {
                        throw new InvalidOperationException($"Type '{connectionTypeObject}' is not a connection descriptor type.");
                    }

                    // The string casts throw InvalidCastException if either stored value is not a
                    // string, and that exception is wrapped in the same way.
                    return (IConnectionDescriptor)JsonConvert.DeserializeObject((string)connectionDescriptorObject, connectionDescriptorType);
                }
                catch (Exception ex)
                {
                    // The message identifies the entry by service ID, logical instance ID and
                    // connection type, and the original exception is kept as the inner exception.
                    string errorMessage = $"Failed to deserialize connection description of: '{queryResult.ServiceId}', '{queryResult.ServiceLogicalInstanceId}', '{queryResult.ConnectionType}'";
                    Log.Error(errorMessage, ex);
                    throw new InvalidOperationException(errorMessage, ex);
                }
            }
            else
            {
                var message = $"Attempted to read legacy format that is not longer supported of: '{queryResult.ServiceId}', '{queryResult.ServiceLogicalInstanceId}', '{queryResult.ConnectionType}'";
                Log.Error(message);
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// The event is re-raised with this client as the sender and empty arguments, so the
        /// cache's own sender and arguments are not passed on. The null-conditional call covers the
        /// case where nothing is subscribed, including after Dispose.
        /// </summary>
        private void LocalCacheChanged(object sender, EventArgs eventArgs)
        {
            this.Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
