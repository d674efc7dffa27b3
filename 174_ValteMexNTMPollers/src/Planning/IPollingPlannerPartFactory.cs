/*
 * Contract for creating planner parts, or looking up their types, by description string.
 */
using System;

namespace ValteMex.NTM.Pollers.Planning
{
    public interface IPollingPlannerPartFactory
    {
        IPollingPlannerPart Create(string description);
        Type GetTypeByDescription(string description);
    }
}
