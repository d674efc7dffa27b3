/*
 * Caches plugin types, rather than instances, under the keys each plugin reports, and builds a
 * fresh instance through the IPluginProvider on every lookup. Load instantiates each plugin once,
 * only to read its PluginKeys, then keeps its runtime type under each key, with null keys in their
 * own slot; the first type to claim a key keeps it. The constructor arguments passed to the first
 * Load are stored and reused for every later CreateInstance call. GetPlugin loads lazily, so a
 * validator or arguments must be given through an explicit Load before any lookup.
 */
using ValteMex.Pluggability.Interfaces;
using System;
using System.Collections.Generic;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability
{
    /// <summary>
    /// Records a key claimed by two plugin types: the rejected type and the type already holding
    /// it.
    /// </summary>
    public class KeyTypeDuplicate<TPluginKey>
        where TPluginKey : class
    {
        public TPluginKey Key { get; set; }
        public Type PluginTypeAttempted { get; set; }
        public Type PluginTypeExisted { get; set; }
    }

    public class KeyedPluginTypeCache<TPlugin, TPluginKey>
        where TPlugin : class, IProvidesPluginKeys<TPluginKey>
        where TPluginKey : class
    {
        public class LoadResults
        {
            public bool PreviouslyLoaded { get; set; }
            /// <summary>
            /// Counts accepted keys, not types; a plugin type listed under three keys adds three.
            /// </summary>
            public int PluginsLoaded { get; set; }
            public List<KeyTypeDuplicate<TPluginKey>> Duplicates { get; set; } = new List<KeyTypeDuplicate<TPluginKey>>();
            public List<TPlugin> InvalidPlugins { get; set; } = new List<TPlugin>();
        }

        private readonly Type defaultPluginType;
        private readonly IPluginProvider pluginManager;

        private Type nullKeyPluginType;
        private Dictionary<TPluginKey, Type> pluginTypes;
        /// <summary>
        /// Captured on the first Load only and passed to CreateInstance on each GetPlugin call.
        /// </summary>
        private IEnumerable<KeyValuePair<object, object>> ctorArguments;

        public KeyedPluginTypeCache(IPluginProvider pluginManager, Type defaultPluginType = null)
        {
            this.pluginManager = pluginManager ?? throw new ArgumentNullException(nameof(pluginManager));
            this.defaultPluginType = defaultPluginType;

            var pluginManagerRegistration = pluginManager as IPluginManager;
            // When the provider is also an IPluginManager, the default type is registered as its
            // own implementation unless it is already registered; other providers get no
            // registration.
            if (pluginManagerRegistration != null && defaultPluginType != null && !pluginManagerRegistration.IsRegistered(defaultPluginType))
                pluginManagerRegistration.Register(Castle.MicroKernel.Registration.Component.For(defaultPluginType).ImplementedBy(defaultPluginType));
        }

        public LoadResults Load()
        {
            return Load(null, null);
        }

        public LoadResults Load(Func<TPluginKey, TPlugin, bool> validator, IEnumerable<KeyValuePair<object, object>> ctorArguments = null)
        {
            var loadResults = new LoadResults();
            // Only the first call loads; later calls, including those made from GetPlugin, ignore
            // validator and ctorArguments and return the stored count.
            if (pluginTypes != null)
            {
                loadResults.PreviouslyLoaded = true;
                var count = pluginTypes.Count + (nullKeyPluginType != null ? 1 : 0);
                loadResults.PluginsLoaded = count;
                return loadResults;
            }
            this.ctorArguments = ctorArguments;
            // Unlike the instance cache, this dictionary always uses the default key comparer.
            pluginTypes = new Dictionary<TPluginKey, Type>();
            var pluginInstances = pluginManager.GetPluginInstances<TPlugin>(null, ctorArguments);
            foreach (var plugin in pluginInstances)
            {
                var keys = plugin.PluginKeys;
                if (keys != null)
                    foreach (var pluginKey in keys)
                    {
                        AddPluginKeyToCache(pluginKey, plugin, validator, loadResults);
                    }
            }
            return loadResults;
        }

        public TPlugin GetPlugin(TPluginKey pluginKey)
        {
            Load();
            if (pluginKey == null)
                return pluginManager.CreateInstance<TPlugin>(nullKeyPluginType ?? defaultPluginType, ctorArguments);
            if (!pluginTypes.TryGetValue(pluginKey, out Type pluginType))
                return pluginManager.CreateInstance<TPlugin>(defaultPluginType, ctorArguments);
            return pluginManager.CreateInstance<TPlugin>(pluginType, ctorArguments);
        }

        public TPlugin GetPlugin(Func<TPluginKey, Type, bool> keyMatch)
        {
            Load();
            // The null-key type is tried first with a null key, then the dictionary entries in
            // enumeration order; without a match an instance of the default type is created.
            if (nullKeyPluginType != null && keyMatch(default(TPluginKey), nullKeyPluginType))
                return pluginManager.CreateInstance<TPlugin>(nullKeyPluginType, ctorArguments);
            foreach (var pluginKeyPair in pluginTypes)
            {
                if (keyMatch(pluginKeyPair.Key, pluginKeyPair.Value))
                    return pluginManager.CreateInstance<TPlugin>(pluginKeyPair.Value, ctorArguments);
            }
            return pluginManager.CreateInstance<TPlugin>(defaultPluginType, ctorArguments);
        }

        private void AddPluginKeyToCache(TPluginKey pluginKey, TPlugin plugin, Func<TPluginKey, TPlugin, bool> validator, LoadResults loadResults)
        {
            if (validator != null && !validator(pluginKey, plugin))
            {
                loadResults.InvalidPlugins.Add(plugin);
                return;
            }
            // Only the runtime type is kept; the instance built during Load is not stored, and the
            // same type under two keys yields separate instances on lookup.
            var pluginType = plugin.GetType();
            if (pluginKey == null)
            {
                if (nullKeyPluginType != null)
                {
                    loadResults.Duplicates.Add(new KeyTypeDuplicate<TPluginKey>
                    {
                        Key = default(TPluginKey),
                        PluginTypeAttempted = pluginType,
                        PluginTypeExisted = nullKeyPluginType
                    });
                    return;
                }
                nullKeyPluginType = pluginType;
                loadResults.PluginsLoaded++;
                return;
            }
            if (pluginTypes.TryGetValue(pluginKey, out var existingPluginType))
            {
                loadResults.Duplicates.Add(new KeyTypeDuplicate<TPluginKey>
                {
                    Key = pluginKey,
                    PluginTypeAttempted = pluginType,
                    PluginTypeExisted = existingPluginType
                });
                return;
            }
            pluginTypes.Add(pluginKey, pluginType);
            loadResults.PluginsLoaded++;
        }

    }
}
