/*
 * Contract for one described planning step, run against a store and the targets gathered so far.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Storages;

namespace ValteMex.NTM.Pollers.Planning
{
    public interface IPollingPlannerPart
    {
        string Description { get; }
        void Plan(StoreBase store, List<RemoteTarget> existingTargets);
    }
}
