/*
 * Supplies a throttling unit weight as a double, recomputes it on Refresh, and raises
 * UnitWeightChanged for listeners.
 */
using System;

namespace ValteMex.JobEngine.Throttling
{
    public interface IUnitWeightProvider
    {
        event EventHandler<EventArgs> UnitWeightChanged;

        double GetUnitWeight();
        void Refresh();
    }
}
