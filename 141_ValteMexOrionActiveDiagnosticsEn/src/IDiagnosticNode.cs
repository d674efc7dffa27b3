/*
 * Describes one runnable diagnostic that is both a diagnostic and its own result. It carries the
 * reflected method to invoke, its dependency names, timing and priority hints and a parent failure
 * record, and it raises an event when its status changes.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using System;
using System.Reflection;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public interface IDiagnosticNode : IDiagnosticResult, IDiagnostic
    {
        event EventHandler<DiagnosticNodeEventArgs> StatusUpdated;
        MethodInfo DiagnosticMethod { get; }
        string[] DependsOn { get; }
        string ParentFailedNodeMethod { get; set; }
        string ParentFailedNodeSuite { get; set; }
        string FullNameInternal { get; }
        object DiagnosticSuite { get; }
        int EstimatedDuration { get; set; }
        int Priority { get; }
        int Timeout { get; }
        void Reset();
        bool IsRunTime { get; set; }
        string Severity { get; }
        bool EnabledByDefault { get; set; }
    }
}
