/*
 * Process-wide hub that holds the last loaded settings map and keeps each registered SettingsBase
 * instance in sync with it. Instances are held by weak reference, so registration does not keep
 * them alive. Dead entries are pruned every 5,000 registrations, and types with many dead entries
 * are logged. When the store signals a change, the map is reloaded and applied to each live
 * instance, which raises SettingsChanged wherever values differ. Update saves a merged map, and
 * the new values reach instances only through the store's later Changed signal, if it raises one.
 */
using ValteMex.Logging;
using ValteMex.Settings.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ValteMex.Settings
{
    public class SettingsManager : ISettingUpdater
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// The default singleton is created on first access and watches the shared settings file.
        /// </summary>
        internal static Lazy<SettingsManager> _instance = new Lazy<SettingsManager>(() => new SettingsManager());
        /// <summary>
        /// The counter is never reset, so pruning runs each time the running total reaches a
        /// multiple of this value.
        /// </summary>
        internal static readonly int _instancesAddedScanGarbageThreshold = 5_000;
        /// <summary>
        /// A type is reported only when more than 100 of its entries are found dead in a single
        /// pass.
        /// </summary>
        private static readonly int _logDuplicateThreshold = 100;

        private readonly ILocalSettingsDAL _settingsDAL;
        /// <summary>
        /// Replaced wholesale on reload rather than mutated, so a reader holding the reference sees
        /// either the old map or the new one.
        /// </summary>
        private Dictionary<string, string> _settings;
        private long _instancesAddedCounter = 0;
        /// <summary>
        /// Each entry keeps its type name so that dead entries can still be counted by type after
        /// the target has been collected.
        /// </summary>
        internal IList<(string, WeakReference<SettingsBase>)> _instances = new List<(string, WeakReference<SettingsBase>)>();
        private readonly object _instanceLock = new object();

        internal SettingsManager(ILocalSettingsDAL settingsDAL)
        {
            _settingsDAL = settingsDAL;
            _settings = _settingsDAL.Load();
            _settingsDAL.Changed += OnChanged;
        }

        private SettingsManager()
            : this(new JsonLocalSettingsDAL(watch: true))
        {
        }

        public static SettingsManager Instance => _instance.Value;

        public void AddInstance(SettingsBase instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            var type = instance.GetType().FullName;
            var weakRef = new WeakReference<SettingsBase>(instance);
            lock (_instanceLock)
            {
                _instances.Add((type, weakRef));
            }

            // Applied outside the lock, and the returned list is discarded, so no SettingsChanged
            // event fires for the initial values.
            instance.Apply(_settings);

            // Interlocked keeps the count exact under concurrent registrations, so only one caller
            // reaches each multiple.
            if (Interlocked.Increment(ref _instancesAddedCounter) % _instancesAddedScanGarbageThreshold == 0)
            {
                ClearDeadInstances();
            }
        }

        private void ClearDeadInstances()
        {
            List<(string, WeakReference<SettingsBase>)> liveInstances = new List<(string, WeakReference<SettingsBase>)>();
            Dictionary<string, int> deadInstancesByName = new Dictionary<string, int>(StringComparer.Ordinal);
            lock (_instanceLock)
            {
                foreach (var (type, weakRef) in _instances)
                {
                    if (weakRef.TryGetTarget(out _))
                    {
                        liveInstances.Add((type, weakRef));
                    }
                    else
                    {
                        deadInstancesByName[type] = 1 + (deadInstancesByName.TryGetValue(type, out var currentCount) ? currentCount : 0);
                    }
                }
                // A new list replaces the old one, so snapshots already taken by OnChanged are
                // unaffected.
                _instances = liveInstances;
            }

            // Example: 150 dead entries of type A and 20 of type B yield only "A: 150". Lines are
            // ordered by ascending count.
            var dups = string.Join("\n", deadInstancesByName.Where(d => d.Value > _logDuplicateThreshold).OrderBy(d => d.Value).Select(d => $"{d.Key}: {d.Value}"));
            if (!string.IsNullOrEmpty(dups)) 
            {
                log.Warn($"Detected dead duplicate SettingsBase instances. Fix following classes to reduce cpu/memory overhead:\n{dups}");
            }
        }

        private void OnChanged(object sender, EventArgs e)
        {
            // Reloaded before the snapshot is taken, so an instance registered afterwards gets the
            // new map through AddInstance.
            _settings = _settingsDAL.Load();

            IEnumerable<(string, WeakReference<SettingsBase>)> instances;
            lock (_instanceLock)
            {
                // Copied under the lock, so Apply and the subscriber handlers run without holding
                // it and may register new instances.
                instances = _instances.ToArray();
            }

            foreach (var (_, weakRef) in instances)
            {
                if (weakRef.TryGetTarget(out var instance))
                {
                    var changed = instance.Apply(_settings);
                    if (changed.Any())
                    {
                        instance.OnSettingsChanged(new SettingsChangedEventArgs(changed));
                    }
                }
            }
        }

        /// <summary>
        /// Reports keys that are new or that differ by ordinal comparison from the loaded map, and
        /// does not update the in-memory map. Example: loaded {A:1} with input {A:1,B:2} returns
        /// [B] and saves {A:1,B:2}.
        /// </summary>
        IEnumerable<string> ISettingUpdater.Update(Dictionary<string, string> settings)
        {
            var changed = new List<string>();

            foreach (var pair in settings)
            {
                if (!_settings.TryGetValue(pair.Key, out var setting) || !string.Equals(setting, pair.Value))
                {
                    changed.Add(pair.Key);
                }
            }

            if (changed.Any())
            {
                // The copy keeps the loaded map's comparer and leaves _settings untouched until
                // the store reloads it.
                var merged = new Dictionary<string, string>(_settings, _settings.Comparer);
                foreach (var pair in settings)
                {
                    merged[pair.Key] = pair.Value;
                }
                _settingsDAL.Save(merged);
            }

            return changed;
        }
    }
}
