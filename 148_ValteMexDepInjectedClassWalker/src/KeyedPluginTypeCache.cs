/*
 * Maps plugin keys to plugin types so callers can create a fresh plugin for a key. The first Load
 * asks the provider for every TPlugin instance, reads each one's PluginKeys and keeps only its
 * runtime type per key, with a separate slot for a null key. Later Loads only report the cached
 * count. Both GetPlugin overloads load on demand, then create a new instance through the provider
 * with the constructor arguments saved by the first Load, falling back to the default type when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Pluggability.Interfaces;

namespace ValteMex.DepInjectedClassWalker
{
    public class KeyedPluginTypeCache<TPlugin, TPluginKey> where TPlugin : class, IProvidesPluginKeys<TPluginKey> where TPluginKey : class
    {
        /// <summary>
        /// Type created when a key has no entry; it may be null.
        /// </summary>
        private readonly Type defaultPluginType;
        private readonly IPluginProvider pluginManager;
        /// <summary>
        /// Type registered under a null key, kept apart because a Dictionary cannot hold a null
        /// key.
        /// </summary>
        private Type nullKeyPluginType = null;
        /// <summary>
        /// Stays null until the first Load, which is how Load tells whether the cache is already
        /// built.
        /// </summary>
        private Dictionary<TPluginKey, Type> pluginTypes = null;
        /// <summary>
        /// Saved by the first Load and passed to every later CreateInstance call.
        /// </summary>
        private IEnumerable<KeyValuePair<object, object>> ctorArguments = null;

        public KeyedPluginTypeCache(IPluginProvider pluginManager, Type defaultPluginType = null)
        {
            this.pluginManager = pluginManager ?? throw new ArgumentNullException(nameof(pluginManager));
            this.defaultPluginType = defaultPluginType;
            // Registration of the default type only happens when the provider also implements
            // IPluginManager and a default type is given; a plain IPluginProvider must already be able to create it.
            if (pluginManager is IPluginManager manager && defaultPluginType != null) //Check to see if plugin manager also provides the registration fuction.
            {
                if (!manager.IsRegistered(defaultPluginType))
                {
                    manager.Register(
                        Castle.MicroKernel.Registration.Component.For(defaultPluginType)
                        .ImplementedBy(defaultPluginType)
                    );
                }
            }
        }

        /// <summary>
        /// Loads with no validator and no constructor arguments; GetPlugin calls this, so if
        /// GetPlugin runs first those settings stay fixed for the life of the cache.
        /// </summary>
        public LoadResults Load()
        {
            return Load(null);
        }

        public LoadResults Load(Func<TPluginKey, TPlugin, bool> validator, IEnumerable<KeyValuePair<object, object>> ctorArguments = null)
        {
            LoadResults loadResults = new LoadResults();
            // Only the first call builds the cache, so a later validator or ctorArguments has no
            // effect. Example: keys "a" and "b" plus one null key give PluginsLoaded 3 on a repeat
            // call.
            if (pluginTypes != null)
            {
                loadResults.PreviouslyLoaded = true;
                loadResults.PluginsLoaded = pluginTypes.Count + (nullKeyPluginType != null ? 1 : 0);
                return loadResults;
            }

            this.ctorArguments = ctorArguments;

            pluginTypes = new Dictionary<TPluginKey, Type>();
            // A null graph means no topological sort, so the order returned here decides which
            // type wins a duplicate key.
            IList<TPlugin> plugins = pluginManager.GetPluginInstances<TPlugin>(null, ctorArguments);
            foreach (TPlugin plugin in plugins)
            {
                IEnumerable<TPluginKey> pluginKeys = plugin.PluginKeys;
                // A plugin whose PluginKeys is null is skipped and counted nowhere.
                if (pluginKeys != null)
                {
                    foreach (TPluginKey pluginKey in pluginKeys)
                    {
                        AddPluginKeyToCache(pluginKey, plugin, validator, loadResults);
                    }
                }
            }
            return loadResults;
        }

        public TPlugin GetPlugin(TPluginKey pluginKey)
        {
            Load();

            if (pluginKey is null)
            {
                // With no null-key plugin cached, this falls back to the default type.
                return pluginManager.CreateInstance<TPlugin>(nullKeyPluginType ?? defaultPluginType, ctorArguments);
            }

            // An unknown key gets the default type rather than an error.
            if (pluginTypes.TryGetValue(pluginKey, out Type pluginType))
            {
                return pluginManager.CreateInstance<TPlugin>(pluginType, ctorArguments);
            }
            else
            {
                return pluginManager.CreateInstance<TPlugin>(defaultPluginType, ctorArguments);
            }
            
        }

        public TPlugin GetPlugin(Func<TPluginKey, Type, bool> keyMatch)
        {
            Load();
            // The null-key type is offered to keyMatch first, then the keyed entries in dictionary
            // order; the first match is created.
            if (nullKeyPluginType != null)
            {
                if (keyMatch(null, nullKeyPluginType))
                {
                    return pluginManager.CreateInstance<TPlugin>(nullKeyPluginType, ctorArguments);
                }
            }

            foreach (KeyValuePair<TPluginKey, Type> pair in pluginTypes)
            {
                if (keyMatch(pair.Key, pair.Value))
                {
                    return pluginManager.CreateInstance<TPlugin>(pair.Value, ctorArguments);
                }
            }

            return pluginManager.CreateInstance<TPlugin>(defaultPluginType, ctorArguments);
        }

        private void AddPluginKeyToCache(TPluginKey pluginKey, TPlugin plugin, Func<TPluginKey, TPlugin, bool> validator, LoadResults loadResults)
        {
            // A rejection skips only that key, so a plugin with two rejected keys is added to
            // InvalidPlugins twice while its other keys may still load.
            if (validator != null && !validator(pluginKey, plugin))
            {
                loadResults.InvalidPlugins.Add(plugin);
                return;
            }

            Type pluginType = plugin.GetType();

            if (pluginKey is null)
            {
                if (nullKeyPluginType != null)
                {
                    loadResults.Duplicates.Add(
                        new KeyTypeDuplicate<TPluginKey>() 
                        { 
                            Key = null, 
                            PluginTypeAttempted = pluginType, PluginTypeExisted = nullKeyPluginType 
                        });
                }
                else
                {
                    nullKeyPluginType = pluginType;
                    loadResults.PluginsLoaded++;
                }
                return;
            }

            // The first type cached for a key is kept; later ones are recorded as duplicates and
            // not counted.
            if (pluginTypes.TryGetValue(pluginKey, out Type existingPluginType))
            {
                loadResults.Duplicates.Add(
                    new KeyTypeDuplicate<TPluginKey>() 
                    { 
                        Key = pluginKey, 
                        PluginTypeAttempted = pluginType, PluginTypeExisted = existingPluginType 
                    });
            }
            else
            {
                pluginTypes.Add(pluginKey, pluginType);
                loadResults.PluginsLoaded++;
            }
        }


        /// <summary>
        /// Summary of one Load call; PluginsLoaded counts cached keys, so a plugin with two keys
        /// adds 2.
        /// </summary>
        public class LoadResults
        {
            public bool PreviouslyLoaded { get; set; }
            public int PluginsLoaded { get; set; }
            public List<KeyTypeDuplicate<TPluginKey>> Duplicates { get; set; } = new List<KeyTypeDuplicate<TPluginKey>>();
            public List<TPlugin> InvalidPlugins { get; set; } = new List<TPlugin>();
        }
    }

    /// <summary>
    /// One key claimed by two plugin types: the type kept and the one turned away.
    /// </summary>
    public class KeyTypeDuplicate<TPluginKey> where TPluginKey : class
    {
        public TPluginKey Key { get; set; }
        public Type PluginTypeAttempted { get; set; }
        public Type PluginTypeExisted { get; set; }
    }
}
