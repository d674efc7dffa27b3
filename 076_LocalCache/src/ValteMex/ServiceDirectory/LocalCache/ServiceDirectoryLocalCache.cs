using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValteMex.ServiceDirectory.LocalCache.Dal;

namespace ValteMex.ServiceDirectory.LocalCache
{
    /// <summary>
    /// Keeps the entries in memory and in its DAL; entries are read again when the DAL reports a change.
    /// </summary>
    public class ServiceDirectoryLocalCache : IServiceDirectoryLocalCache
    {
        private readonly IServiceDirectoryLocalCacheDal dal;
        private readonly object sync = new object();
        private List<ServiceDirectoryEntry> entries;

        public ServiceDirectoryLocalCache(IServiceDirectoryLocalCacheDal dal)
        {
            this.dal = dal ?? throw new ArgumentNullException(nameof(dal));
            this.dal.Changed += this.OnDalChanged;
        }

        public event EventHandler Changed;

        public IEnumerable<ServiceDirectoryEntry> Query(string serviceId, string serviceLogicalInstanceId, IReadOnlyDictionary<string, object> serviceInstancePropertyFilters)
        {
            lock (this.sync)
            {
                // A null logical instance ID matches every instance of the service.
                return this.GetEntries()
                    .Where(e => e.ServiceId == serviceId
                                && (serviceLogicalInstanceId == null || e.ServiceLogicalInstanceId == serviceLogicalInstanceId)
                                && MatchesFilters(e.ServiceEndpointProperties, serviceInstancePropertyFilters))
                    .ToList();
            }
        }

        public void Register(IEnumerable<ServiceDirectoryEntry> entries)
        {
            var added = entries.ToList();
            this.Update(current => current
                .Where(e => !added.Any(a => a.ServerId == e.ServerId && a.ServiceId == e.ServiceId && a.ServiceLogicalInstanceId == e.ServiceLogicalInstanceId))
                .Concat(added));
        }

        public void Unregister(string serviceId, string serviceLogicalInstanceId, string serverId)
        {
            this.Update(current => current
                .Where(e => !(e.ServiceId == serviceId && e.ServiceLogicalInstanceId == serviceLogicalInstanceId && (serverId == null || e.ServerId == serverId))));
        }

        public void Reset(IEnumerable<ServiceDirectoryEntry> entries)
        {
            this.Update(_ => entries ?? Enumerable.Empty<ServiceDirectoryEntry>());
        }

        private void Update(Func<IEnumerable<ServiceDirectoryEntry>, IEnumerable<ServiceDirectoryEntry>> change)
        {
            lock (this.sync)
            {
                this.entries = change(this.GetEntries()).ToList();
                this.dal.Save(this.entries);
            }

            this.Changed?.Invoke(this, EventArgs.Empty);
        }

        private List<ServiceDirectoryEntry> GetEntries()
        {
            return this.entries ?? (this.entries = (this.dal.Load() ?? Enumerable.Empty<ServiceDirectoryEntry>()).ToList());
        }

        private void OnDalChanged(object sender, EventArgs e)
        {
            lock (this.sync)
            {
                this.entries = null;
            }

            this.Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every filter must be among the endpoint properties with an equal value; values read back from
        /// the JSON file may come as another numeric type, so they are also compared by their invariant text.
        /// </summary>
        private static bool MatchesFilters(Dictionary<string, object> properties, IReadOnlyDictionary<string, object> filters)
        {
            if (filters == null || filters.Count == 0)
            {
                return true;
            }

            return properties != null && filters.All(f =>
                properties.TryGetValue(f.Key, out var value)
                && (Equals(value, f.Value)
                    || (value is IConvertible && f.Value is IConvertible
                        && Convert.ToString(value, CultureInfo.InvariantCulture) == Convert.ToString(f.Value, CultureInfo.InvariantCulture))));
        }
    }
}
