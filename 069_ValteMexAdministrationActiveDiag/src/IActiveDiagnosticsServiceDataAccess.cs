/*
 * Database operations used by the scheduled jobs. CleanDbJob calls DeleteOld, CleanTopologyDbJob
 * calls DeleteOldTopology, and RunTestsJob checks both flags before it runs.
 */
#region Using Directives

using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

#endregion

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    using System;

    public interface IActiveDiagnosticsServiceDataAccess
    {
        void DeleteOld();
        void DeleteOldTopology();
        bool Save(DiagnosticNode node, Guid jobId, object[] args);
        bool IsDailyMaintenanceDiagnosticsEnabled { get; }
        bool IsStandBy { get; }
    }
}
