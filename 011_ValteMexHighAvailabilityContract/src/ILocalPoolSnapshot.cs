/*
 * Contract for a locally held pool view: pool info, members keyed by int, resource and facility
 * instances keyed by string, settings, local member details and sync timestamps, with Export
 * producing a PoolSnapshot and Import taking one in.
 */
using System;
using System.Collections.Concurrent;
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    public interface ILocalPoolSnapshot : IPoolConfigurationProvider
    {
        string Owner { get; set; }

        PoolInfo PoolInfo { get; set; }

        /// <summary>
        /// Get-only, so callers update entries in place rather than swapping out the dictionary.
        /// </summary>
        ConcurrentDictionary<int, PoolMember> PoolMembers { get; }

        ConcurrentDictionary<string, ResourceInstance> ResourceInstances { get; }

        ConcurrentDictionary<string, FacilityInstance> FacilityInstances { get; }

        GlobalSettings GlobalSettings { get; set; }

        bool ShouldPerformHighAvailability { get; }

        PoolMemberInfo LocalPoolMemberInfo { get; set; }

        int? LocalPoolMemberId { get; }

        PoolMember LocalPoolMember { get; }

        bool IsLocalPoolMemberPoolMaster { get; }

        TimeSpan? IntervalMemberDown { get; }

        DateTime? SlaveLastSyncTimestamp { get; set; }

        DateTime? PoolNodeLastSyncTimestamp { get; set; }

        PoolSnapshot Export();

        void Import(PoolSnapshot incomingSnapshot);
    }
}
