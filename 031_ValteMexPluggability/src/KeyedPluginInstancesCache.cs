/*
 * Caches plugin instances under the keys each plugin reports, loading them once from an
 * IPluginProvider. Load pulls all instances, asks each for its PluginKeys and files it under every
 * key; a null key goes to a separate slot because a Dictionary cannot hold a null key. The first
 * plugin to claim a key keeps it, later claimants are reported as duplicates, and lookups fall
 * back to the default plugin when nothing matches. GetPlugin calls Load itself, so an explicit
 * Load with a validator or constructor arguments must come before the first lookup to take effect.
 */
using ValteMex.Pluggability.IoC;
using System;
using System.Collections.Generic;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability
{
    /// <summary>
    /// Records a key claimed by two plugins: the plugin that was rejected and the one already
    /// holding the key.
    /// </summary>
    public class KeyDuplicate<TPlugin, TPluginKey>
        where TPlugin : class, IProvidesPluginKeys<TPluginKey>
        where TPluginKey : class
    {
        public TPluginKey Key { get; set; }
        public TPlugin PluginAttempted { get; set; }
        public TPlugin PluginExisted { get; set; }
    }

    public class KeyedPluginInstancesCache<TPlugin, TPluginKey>
        where TPlugin : class, IProvidesPluginKeys<TPluginKey>
        where TPluginKey : class
    {
        public class LoadResults
        {
            public bool PreviouslyLoaded { get; set; }
            /// <summary>
            /// Counts accepted keys, not plugins: plugin A with keys x and y followed by plugin B
            /// with key x gives 2, plus one duplicate for x with B attempted and A existed.
            /// </summary>
            public int PluginsLoaded { get; set; }
            public List<KeyDuplicate<TPlugin, TPluginKey>> Duplicates { get; set; } = new List<KeyDuplicate<TPlugin, TPluginKey>>();
            /// <summary>
            /// A plugin is added once per rejected key, so it can appear more than once.
            /// </summary>
            public List<TPlugin> InvalidPlugins { get; set; } = new List<TPlugin>();
        }

        private readonly TPlugin defaultPlugin;
        private readonly IPluginProvider pluginManager;
        private readonly IEqualityComparer<TPluginKey> equalityComparer;

        private TPlugin nullKeyPlugin;
        private Dictionary<TPluginKey, TPlugin> plugins;

        public KeyedPluginInstancesCache(IPluginProvider pluginManager, TPlugin defaultPlugin = null, IEqualityComparer<TPluginKey> equalityComparer = null)
        {
            this.pluginManager = pluginManager ?? throw new ArgumentNullException(nameof(pluginManager));
            this.defaultPlugin = defaultPlugin;
            // A null comparer makes the dictionary use the default equality for TPluginKey.
            this.equalityComparer = equalityComparer;
        }

        public LoadResults Load()
        {
            return Load(null, null);
        }

        public LoadResults Load(Func<TPluginKey, TPlugin, bool> validator, IEnumerable<KeyValuePair<object, object>> ctorArguments = null)
        {
            var loadResults = new LoadResults();
            // The cache fills only once; later calls ignore validator and ctorArguments and just
            // report the stored count, including the null-key slot.
            if (plugins != null)
            {
                loadResults.PreviouslyLoaded = true;
                var count = plugins.Count + (nullKeyPlugin != null ? 1 : 0);
                loadResults.PluginsLoaded = count;
                return loadResults;
            }
            plugins = new Dictionary<TPluginKey, TPlugin>(equalityComparer);
            var pluginInstances = pluginManager.GetPluginInstances<TPlugin>(null, ctorArguments);
            foreach (var plugin in pluginInstances)
            {
                var keys = plugin.PluginKeys;
                // A plugin whose PluginKeys is null is skipped entirely and is not counted.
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
                return nullKeyPlugin ?? defaultPlugin;
            if (!plugins.TryGetValue(pluginKey, out var plugin))
                return defaultPlugin;
            return plugin;
        }

        public TPlugin GetPlugin(Func<TPluginKey, TPlugin, bool> keyMatch)
        {
            Load();
            // The null-key plugin is offered to keyMatch first, with a null key; then entries are
            // tried in dictionary enumeration order and the first match wins.
            if (nullKeyPlugin != null && keyMatch(default(TPluginKey), nullKeyPlugin))
                return nullKeyPlugin;
            foreach (var pluginKeyPair in plugins)
            {
                if (keyMatch(pluginKeyPair.Key, pluginKeyPair.Value))
                    return pluginKeyPair.Value;
            }
            return defaultPlugin;
        }

        private void AddPluginKeyToCache(TPluginKey pluginKey, TPlugin plugin, Func<TPluginKey, TPlugin, bool> validator, LoadResults loadResults)
        {
            if (validator != null && !validator(pluginKey, plugin))
            {
                loadResults.InvalidPlugins.Add(plugin);
                return;
            }
            if (pluginKey == null)
            {
                if (nullKeyPlugin != null)
                {
                    loadResults.Duplicates.Add(new KeyDuplicate<TPlugin, TPluginKey>
                    {
                        Key = default(TPluginKey),
                        PluginAttempted = plugin,
                        PluginExisted = nullKeyPlugin
                    });
                    return;
                }
                nullKeyPlugin = plugin;
                loadResults.PluginsLoaded++;
                return;
            }
            if (plugins.TryGetValue(pluginKey, out var existingPlugin))
            {
                loadResults.Duplicates.Add(new KeyDuplicate<TPlugin, TPluginKey>
                {
                    Key = pluginKey,
                    PluginAttempted = plugin,
                    PluginExisted = existingPlugin
                });
                return;
            }
            plugins.Add(pluginKey, plugin);
            loadResults.PluginsLoaded++;
        }

    }
}
