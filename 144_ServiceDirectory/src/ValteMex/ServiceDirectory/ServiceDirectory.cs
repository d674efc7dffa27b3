/*
 * Keeps a local cache of service endpoint entries in step with a primary store and exposes
 * register and unregister operations. On construction it subscribes to update notifications and
 * starts a full load from the store into the cache. Every register or unregister first waits for
 * that load, then writes the store, then mirrors the change into the cache. Unregister
 * notifications go to the cache at once. Other notifications are collected as headers and reloaded
 * from the store by one background task after a settling delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.ServiceDirectory.Contract;
using ValteMex.ServiceDirectory.Dal;
using ValteMex.ServiceDirectory.LocalCache;
using ValteMex.ServiceDirectory.Utils;
using Entry = ValteMex.ServiceDirectory.Dal.ServiceDirectoryEntryHeader;
using Log = ValteMex.Logging.Log;

namespace ValteMex.ServiceDirectory
{
    /// <summary>
    /// A single instance serves all calls and runs them concurrently, so service calls and update
    /// notifications act on the same fields in parallel.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public sealed class ServiceDirectory : IServiceDirectory, IDisposable
    {
        /// <summary>
        /// The count includes the first delay, which always happens, so a batch waits between one
        /// and five delays.
        /// </summary>
        private const int maxUpdateWaitingIterations = 5; // 5 * settingsProvider.CacheUpdateDelay max waiting for other updates

        private static readonly Logging.Log Log = new Logging.Log();

        private readonly Dal.IServiceDirectoryPrimaryDal primaryDal;
        private readonly LocalCache.IServiceDirectoryLocalCache localCache;
        private readonly IServerInfoProvider serverInfoProvider;
        private readonly IServiceDirectorySettings settingsProvider;
        private readonly IServiceDirectoryUpdate serverUpdate;
        /// <summary>
        /// Cancelled on Dispose. Its token passed to Task.Run only stops the initial load from
        /// starting if disposal comes first, because the load itself never receives the token.
        /// </summary>
        private readonly CancellationTokenSource disposeCancellation;

        /// <summary>
        /// Holds headers reported since the last batch was taken. The add that makes the set
        /// non-empty starts the batch task and that task empties it, so at most one task is waiting
        /// on it at a time.
        /// </summary>
        private readonly HashSet<Entry> pendingRegistrations = new HashSet<Entry>();
        private readonly object updateSync = new object();
        /// <summary>
        /// The initial full load, awaited by register and unregister before they touch the store.
        /// Load exceptions are caught and logged inside it, so awaiting it does not rethrow a
        /// failed load.
        /// </summary>
        private readonly Task initializationTask;

        /// <summary>
        /// Holds the local time of the latest register notification; the batch task keeps waiting
        /// while this is recent.
        /// </summary>
        private DateTime lastUpdateReceivedTime = DateTime.MinValue;

        public ServiceDirectory(
            Dal.IServiceDirectoryPrimaryDal primaryDal,
            LocalCache.IServiceDirectoryLocalCache localCache,
            IServerInfoProvider serverInfoProvider,
            IServiceDirectoryUpdate serverUpdate,
            IServiceDirectorySettings settingsProvider)
        {
            this.primaryDal = primaryDal ?? throw new ArgumentNullException(nameof(primaryDal));
            this.localCache = localCache ?? throw new ArgumentNullException(nameof(localCache));
            this.serverInfoProvider = serverInfoProvider ?? throw new ArgumentNullException(nameof(serverInfoProvider));
            this.serverUpdate = serverUpdate ?? throw new ArgumentNullException(nameof(serverUpdate));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));

            // Subscribe for configuration update
            this.serverUpdate.UpdateReceived += this.OnServerUpdateReceived;

            // If anything below throws, the handler is detached again, so a failed construction
            // leaves no subscription pointing at this object.
            try
            {
                // Initialize local cache
                this.disposeCancellation = new CancellationTokenSource();
                // The load runs on the thread pool so the constructor returns at once; a failure
                // is only logged.
                this.initializationTask = Task.Run(async () =>
                {
                    try
                    {
                        await this.FullCacheUpdateAsync().ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Exception in an initial cache re-sync.", ex);
                    }
                }, this.disposeCancellation.Token);
                this.initializationTask.Forget(null);
            }
            catch
            {
                this.serverUpdate.UpdateReceived -= this.OnServerUpdateReceived;
                throw;
            }
        }

        public void Dispose()
        {
            Log.DebugFormat("ServiceDirectory.Dispose() was called.");

            this.serverUpdate.UpdateReceived -= this.OnServerUpdateReceived;

            // Cancel and Wait run only on the first call, while the token source is disposed on
            // every call.
            if (!this.disposeCancellation.IsCancellationRequested)
            {
                this.disposeCancellation.Cancel();

                // Wait for finishing of everything that may be in process
                this.initializationTask.Wait();
            }

            this.disposeCancellation.Dispose();
        }

        /// <summary>
        /// Unregisters are applied to the cache directly. Any other update type marks an entry for
        /// a delayed, batched reload from the primary store.
        /// </summary>
        private void OnServerUpdateReceived(object sender, DirectoryUpdateEventArgs eventArgs)
        {
            if (eventArgs.UpdateType == DirectoryUpdateType.ServiceUnRegister)
            {
                // Sync cache now, because this is simple task.
                this.localCache.Unregister(eventArgs.ServiceId, eventArgs.ServiceLogicalInstanceId, eventArgs.ServerId);

                return;
            }

            // Update cache later.
            lock (this.updateSync)
            {
                // The time is stamped even when the header is already pending, so a repeated
                // notification still extends the batch's waiting.
                this.lastUpdateReceivedTime = DateTime.Now;

                // Entry takes server, then service, then logical instance, an order that differs
                // from the store and cache calls. A header that is already pending is dropped,
                // because the batch will reload it anyway.
                if (!this.pendingRegistrations.Add(new Entry(eventArgs.ServerId, eventArgs.ServiceId, eventArgs.ServiceLogicalInstanceId)))
                {
                    return;
                }

                // Only the notification that moved the set from empty to one item starts the task;
                // later ones join its batch. Example: A, B, A arriving within the delay give one
                // task that reloads A and B.
                if (this.pendingRegistrations.Count != 1)
                {
                    return;
                }

                Task.Run(async () =>
                {
                    // The delay is read once per task, so a settings change affects the next
                    // batch.
                    var delay = this.settingsProvider.CacheUpdateDelay;

                    Log.Trace("Local cache re-sync task started");

                    var waitingIteration = 0;
                    do
                    {
                        // Delay to allow other updates to take place.
                        Log.TraceFormat("Delaying {0} seconds to aggregate more re-sync requests...", delay.TotalSeconds);
                        await Task.Delay(delay).ConfigureAwait(false);
                        waitingIteration++;
                    } while ((this.lastUpdateReceivedTime + delay > DateTime.Now) && (waitingIteration < maxUpdateWaitingIterations));

                    Entry[] items;
                    lock (this.updateSync)
                    {
                        // The snapshot and the clear happen in one locked step. Any notification
                        // after this starts a new batch task, even while this one is still
                        // reloading.
                        items = this.pendingRegistrations.ToArray();
                        this.pendingRegistrations.Clear();
                    }

                    Log.Trace($"Local cache re-syncing. {items.Length} items need to be synced.");

                    // An exception here ends the task and reaches the Forget callback, which logs
                    // it; the taken headers are not put back.
                    await this.PartialCacheUpdateAsync(items).ConfigureAwait(false);

                    Log.Info("Local cache re-synced.");
                }).Forget(ex => Log.Error("Exception in a local cache update task.", ex));
            }
        }

        /// <summary>
        /// Reloads only the listed headers from the store and registers the result in the cache.
        /// Null or empty input does nothing.
        /// </summary>
        private async Task PartialCacheUpdateAsync(IReadOnlyCollection<Entry> registrations)
        {
            if (registrations == null || registrations.Count == 0)
            {
                // Nothing to do.
                return;
            }

            // One such header is enough: the other headers in the batch are covered by the full
            // reload and are not fetched separately.
            if (registrations.Any(n => n.ServiceId == string.Empty))
            {
                // Service has sent update for everything in service directory, thus full update must be done.
                Log.InfoFormat("Service Directory is doing full refresh.");
                await this.FullCacheUpdateAsync().ConfigureAwait(false);

                return;
            }

            Log.Info($"Service Directory loading {registrations.Count} entries from primary storage.");

            // load more specific subset
            var entries = await this.primaryDal.GetFilteredServiceEntriesAsync(registrations).ConfigureAwait(false);

            Log.Info("Service Directory updating entries in local cache.");

            this.localCache.Register(entries);
        }

        /// <summary>
        /// Reads every entry from the store and hands them all to the cache's Reset. This runs at
        /// start-up and when a batch holds the empty-service marker.
        /// </summary>
        private async Task FullCacheUpdateAsync()
        {
            var entries = await this.primaryDal.GetServiceEntriesAsync().ConfigureAwait(false);

            Log.InfoFormat("Service Directory synchronizing local cache with entries from the primary storage.");

            this.localCache.Reset(entries);

            Log.DebugFormat("Service Directory local cache synchronized with entries from the primary storage.");
        }

        /// <summary>
        /// Entry point for registrations from this server. It fills in the current server ID and
        /// turns any failure, including argument checks, into a FaultException that carries only
        /// the message.
        /// </summary>
        public async Task RegisterAsync(string serviceId, string serviceLogicalInstanceId, Version serviceInstanceVersion, List<ServiceEndpointDescriptor> serviceEndpointDescriptors)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(serviceId))
                {
                    throw new ArgumentOutOfRangeException(nameof(serviceId), serviceId, "Service ID is missing.");
                }

                if (serviceLogicalInstanceId == null)
                {
                    throw new ArgumentNullException(nameof(serviceLogicalInstanceId));
                }

                if (serviceInstanceVersion == null)
                {
                    throw new ArgumentNullException(nameof(serviceInstanceVersion));
                }

                if (serviceEndpointDescriptors == null)
                {
                    throw new ArgumentNullException(nameof(serviceEndpointDescriptors));
                }

                var serverId = this.serverInfoProvider.CurrentServerId;
                await this.RegisterAsync(serverId, serviceId, serviceLogicalInstanceId, serviceInstanceVersion, serviceEndpointDescriptors).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Validates the arguments, waits for the initial load, writes the store and then mirrors
        /// the result into the cache. Failures are logged with the identifiers and rethrown
        /// unchanged.
        /// </summary>
        public async Task RegisterAsync(string serverId, string serviceId, string serviceLogicalInstanceId, Version serviceInstanceVersion, IEnumerable<ServiceEndpointDescriptor> serviceEndpointDescriptors)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(serverId))
                {
                    throw new ArgumentOutOfRangeException(nameof(serverId), serverId, "Server ID is missing.");
                }

                if (string.IsNullOrWhiteSpace(serviceId))
                {
                    throw new ArgumentOutOfRangeException(nameof(serviceId), serviceId, "Service ID is missing.");
                }

                if (serviceLogicalInstanceId == null)
                {
                    throw new ArgumentNullException(nameof(serviceLogicalInstanceId));
                }

                if (serviceInstanceVersion == null)
                {
                    throw new ArgumentNullException(nameof(serviceInstanceVersion));
                }

                if (serviceEndpointDescriptors == null)
                {
                    throw new ArgumentNullException(nameof(serviceEndpointDescriptors));
                }

                await this.initializationTask.ConfigureAwait(false);

                // Database is the primary truth
                var deduplicatedEndpoints = serviceEndpointDescriptors.Reverse().DistinctBy(descriptor => descriptor.ServiceEndpointProperties, DictionaryEqualityComparer<string, object>.Instance).ToList();
                await this.primaryDal.InsertServiceEntriesAsync(serviceId, serviceLogicalInstanceId, serverId, serviceInstanceVersion, deduplicatedEndpoints).ConfigureAwait(false);

                // With no endpoints left the instance is dropped from the cache for this
                // server only.
                if (deduplicatedEndpoints.Count > 0)
                {
                    // Each kept descriptor becomes one cache entry with the instance's identifiers
                    // and version. Select is lazy, so the entries are built only when Register
                    // enumerates them.
                    var entries = deduplicatedEndpoints.Select(descriptor => new LocalCache.ServiceDirectoryEntry
                    {
                        ServiceId = serviceId,
                        ServiceInstanceVersion = serviceInstanceVersion,
                        ServiceEndpointProperties = descriptor.ServiceEndpointProperties,
                        ServiceLogicalInstanceId = serviceLogicalInstanceId,
                        ServerId = serverId,
                        ConnectionType = descriptor.ConnectionType,
                        ConnectionProperties = descriptor.ConnectionProperties
                    });
                    this.localCache.Register(entries);
                }
                else
                {
                    // Removes the instance only for serverId, matching the primary store.
                    this.localCache.Unregister(serviceId, serviceLogicalInstanceId, serverId);
                }
            }
            catch (Exception ex)
            {
                Log.Error($"RegisterAsync({serverId},{serviceId},{serviceLogicalInstanceId},{serviceInstanceVersion},...) failed.", ex);
                throw;
            }
        }

        /// <summary>
        /// Same wrapping as the register entry point: it uses the current server ID and turns
        /// failures into a FaultException.
        /// </summary>
        public async Task UnregisterAsync(string serviceId, string serviceLogicalInstanceId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(serviceId))
                {
                    throw new ArgumentOutOfRangeException(nameof(serviceId), serviceId, "Service ID is missing.");
                }

                if (serviceLogicalInstanceId == null)
                {
                    throw new ArgumentNullException(nameof(serviceLogicalInstanceId));
                }

                var serverId = this.serverInfoProvider.CurrentServerId;
                await this.UnregisterAsync(serverId, serviceId, serviceLogicalInstanceId).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// The store delete comes before the cache removal, so a failed delete leaves the cache
        /// unchanged. Failures are logged and rethrown.
        /// </summary>
        public async Task UnregisterAsync(string serverId, string serviceId, string serviceLogicalInstanceId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(serverId))
                {
                    throw new ArgumentOutOfRangeException(nameof(serverId), serverId, "Server ID is missing.");
                }

                if (string.IsNullOrWhiteSpace(serviceId))
                {
                    throw new ArgumentOutOfRangeException(nameof(serviceId), serviceId, "Service ID is missing.");
                }

                if (serviceLogicalInstanceId == null)
                {
                    throw new ArgumentNullException(nameof(serviceLogicalInstanceId));
                }

                await this.initializationTask.ConfigureAwait(false);

                // Database is the primary truth
                await this.primaryDal.DeleteServiceEntriesAsync(serviceId, serviceLogicalInstanceId, serverId).ConfigureAwait(false);

                this.localCache.Unregister(serviceId, serviceLogicalInstanceId, serverId);
            }
            catch (Exception ex)
            {
                Log.Error($"UnregisterAsync({serverId},{serviceId},{serviceLogicalInstanceId}) failed.", ex);
                throw;
            }
        }
    }
}
