/*
 * A timer that raises Elapsed, exposes its interval and can be restarted.
 */
using System;

namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    public interface IDelayedIpGroupSynchronizationTimer
    {
        event EventHandler<EventArgs> Elapsed;
        TimeSpan Interval { get; }
        void Restart();
    }
}
