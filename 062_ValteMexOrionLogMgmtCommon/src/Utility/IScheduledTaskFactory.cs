/*
 * Builds a ScheduledTask either from a name, TimerCallback, state object and interval, or from an
 * existing task, and takes tasks back through Release.
 */
using System;
using System.Security.Permissions;
using System.Threading;

using ValteMex.Common.Utility;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public interface IScheduledTaskFactory
    {
        ScheduledTask Create(string name, TimerCallback function, object state, TimeSpan interval);
        ScheduledTask Create(ScheduledTask scheduledTask);
        void Release(ScheduledTask scheduledTask);
    }
}
