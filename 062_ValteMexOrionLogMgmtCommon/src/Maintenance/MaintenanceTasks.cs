/*
 * Flag set of maintenance tasks, plus a settings contract naming which tasks to exclude.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Maintenance
{
    [Flags]
    public enum MaintenanceTasks
    {
        None = 0,

        UpdateStats = 1 << 0,

        All = UpdateStats
    }

    public interface IMaintenanceSettings
    {
        MaintenanceTasks ExcludedMaintenanceTasks { get; }
    }
}
