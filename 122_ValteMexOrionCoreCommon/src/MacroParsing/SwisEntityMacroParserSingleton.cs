/*
 * Caches macro definitions for SWIS entities under caller-supplied keys and empties the whole
 * cache when a change notification for Orion.CustomProperty arrives. The first access to Instance
 * creates the singleton, its cache and subscription list, and a default proxy creator if none was
 * set. It then subscribes the instance to those changes. GetMacroDefinition returns cache hits
 * directly and builds misses through MacroParserPluginHelper, using a schema provider over the
 * shared proxy creator. OnNotificationAsync clears the cache, and Dispose unsubscribes the
 * recorded subscriptions.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.Swis.PubSub.InformationService;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    internal sealed class SwisEntityMacroParserСache : ISubscriber, IDisposable
    {
        /// <summary>
        /// Read on every cache miss. A proxy set through SetInformationServiceProxy before the
        /// first access to Instance replaces the default, and one set later is used for later
        /// misses.
        /// </summary>
        private static IInformationServiceProxyCreator proxyCreator;

        /// <summary>
        /// Holds only the subscriptions that Subscribe created successfully; Unsubscribe walks this
        /// list.
        /// </summary>
        private static List<SubscriptionId> subscriptionIds;

        private SwisEntityMacroParserСache()
        {

        }

        internal static void SetInformationServiceProxy(IInformationServiceProxyCreator proxy)
        {
            proxyCreator = proxy;
        }

        private static IEnumerable<string> subscriptionQueries
        {
            get
            {
                yield return "SUBSCRIBE CHANGES TO Orion.CustomProperty";
            }
        }

        private static SwisEntityMacroParserСache instance = null;
        private static readonly object syncRoot = new object();

        public static SwisEntityMacroParserСache Instance
        {
            get
            {
                // Double-checked locking: the second null test stops two threads that both saw
                // null from creating two instances and subscribing twice.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new SwisEntityMacroParserСache();

                            instance.Cache = new ConcurrentDictionary<string, IEnumerable<MacroDefinition>>();

                            subscriptionIds = new List<SubscriptionId>();

                            proxyCreator = proxyCreator ?? new SwisConnectionProxyCreator(() =>

                            {
                                return new SwisConnectionProxyFactory(true).CreateConnection();
                            });

                            // Runs inside the lock after instance is assigned, because Subscribe
                            // registers that instance as the subscriber.
                            Subscribe();
                        }
                    }
                }
                return instance;
            }
        }

        private ConcurrentDictionary<string, IEnumerable<MacroDefinition>> Cache { get; set; }

        /// <summary>
        /// The key alone decides a hit, so it must encode everything that shapes the list, namely
        /// the entity type and whether an AlertingContext is present. A hit returns the list built
        /// for whichever context first missed on that key. With no SwisEntityContext an empty list
        /// comes back, and an error while building is logged and the empty list returned.
        /// </summary>
        public IEnumerable<MacroDefinition> GetMacroDefinition(string cacheKey, MacroContext macroContext)
        {
            if (macroContext == null)
                throw new ArgumentNullException("macroContext is empty.");

            if (string.IsNullOrEmpty(cacheKey))
                throw new ArgumentNullException("CacheKey is empty.");

            IEnumerable<MacroDefinition> result = new List<MacroDefinition>();

            var data = macroContext.GetData<SwisEntityContext>();
            if (data == null)
                return result;

            try
            {
                var includeAlertingMacros = macroContext.GetData<AlertingContext>() != null;

                if (Instance.Cache.ContainsKey(cacheKey))
                {
                    result = Instance.Cache[cacheKey];
                }
                else
                {
                    var schemaProvider = new SwisSchemaProviderAlerting(proxyCreator);
                    result = MacroParserPluginHelper.GetAvailableMacroVariables(data.EntityType, schemaProvider, includeAlertingMacros);
                    // AddOrUpdate overwrites, with this result, any value another thread stored
                    // for the same key in the meantime.
                    Instance.Cache.AddOrUpdate(cacheKey, result, (oldkey, oldvalue) => result);
                }
            }
            catch (Exception ex)
            {
                log.Warn("SwisEntityMacroParserСache: An error occurred when tried to get available macro variables. ", ex);
            }
            return result;
        }

        private static void Subscribe()
        {
            foreach (string subscriptionQuery in subscriptionQueries)
            {
                try
                {
                    // The template name joins this type's full name with the query's string hash,
                    // so each query gets its own name.
                    SubscriptionId subscriptionTemplateId = new SubscriptionId("Core", $"{typeof(SwisEntityMacroParserСache).FullName}.{subscriptionQuery.GetHashCode()}", Scope.Server);

                    SubscriberConfiguration configuration = new SubscriberConfiguration
                    {
                        SubscriptionQuery = subscriptionQuery
                    };

                    SubscriptionId subscriptionId = SubscriptionManager.Instance.Subscribe(subscriptionTemplateId, instance, configuration).Id;

                    subscriptionIds.Add(subscriptionId);

                    log.Debug($"SwisEntityMacroParserСache: Subscribed to \"{subscriptionQuery}\".  Subscription - {subscriptionId.UniqueName}. ");
                }
                catch (Exception ex)
                {
                    log.Warn("SwisEntityMacroParserСache: Failed to subscribe for EntityMacroParser. ", ex);
                }
            }
        }

        private void Unsubscribe()
        {
            foreach (SubscriptionId subscriptionId in subscriptionIds)
            {
                try
                {
                    log.Debug($"SwisEntityMacroParserСache: Unsubscribe from subscription - {subscriptionId.UniqueName}");

                    SubscriptionManager.Instance.Unsubscribe(subscriptionId);
                }
                catch (Exception ex)
                {
                    log.Warn($"SwisEntityMacroParserСache: Failed to unsubscribe from subscription - {subscriptionId.UniqueName}. ", ex);
                }
            }
        }

        /// <summary>
        /// Any notification clears the whole cache synchronously; entries are rebuilt on the next
        /// miss for each key.
        /// </summary>
        public Task OnNotificationAsync(ValteMex.Orion.PubSub.Notification notification)
        {
            log.Debug("SwisEntityMacroParserСache: Detected changes in Custom Properties scheme.");

            UpdateCache();

            return Task.CompletedTask;
        }

        private static void UpdateCache()
        {
            if (Instance.Cache != null)
            {
                log.Debug("SwisEntityMacroParserСache: Macro Parser Cache Cleared.");

                Instance.Cache.Clear();
            }
        }

        public void Dispose()
        {
            this.Unsubscribe();
        }

        private bool disposed = false;

        /// <summary>
        /// The finalizer unsubscribes through Dispose when disposed is still false, then sets it.
        /// </summary>
        ~SwisEntityMacroParserСache()
        {
            if (!disposed)
            {
                this.Dispose();
                disposed = true;
            }
        }

        private static readonly Log log = new Log();
    }
}
